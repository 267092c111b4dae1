// Stand-in for the MAT (MobileAppTracking) install-tracking plug-in. Nothing is tracked or sent:
// the binding's calls do nothing, the event and item types only hold what the game sets.
namespace MATSDK
{
    public static class MATBinding
    {
        public static void Init(string advertiserId, string conversionKey)
        {
        }

        public static void SetUserId(string userId)
        {
        }

        public static void MeasureSession()
        {
        }

        public static void MeasureEvent(MATEvent matEvent)
        {
        }
    }

    public class MATEvent
    {
        public string name;
        public int? level;
        public double? revenue;
        public string currencyCode;
        public MATItem[] eventItems;
        public string receipt;
    }

    public class MATItem
    {
        public string name;

        public MATItem(string name)
        {
            this.name = name;
        }
    }
}

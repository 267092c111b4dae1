// Stand-ins for plug-in namespaces the game imports but takes no type from (HOTween tweening,
// RiverTools, UnityPlus accessory classes). Each holds one unused internal type so the namespace exists.
namespace Holoville.HOTween
{
    internal static class Unused
    {
    }
}

namespace RiverTools
{
    internal static class Unused
    {
    }
}

namespace UnityPlus.AccessoryClasses
{
    internal static class Unused
    {
    }
}

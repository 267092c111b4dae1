// Stand-in for the Supersonic offerwall plug-in (Supersonic.Agent, SupersonicConfig, SupersonicEvents).
// The offerwall initialises at once and reports success; showing it shows nothing and credits nothing.
// The SDK's error class, SupersonicError, lives in the game's own code, which this assembly cannot
// see; so the three failure events take any handler (ErrorEvent) and are never raised here.
using System;
using System.Collections.Generic;

public class Supersonic
{
    public static readonly Supersonic Agent = new Supersonic();

    public void start()
    {
    }

    public void initOfferwall(string appKey, string userId)
    {
        if (SupersonicEvents.onOfferwallInitSuccessEvent != null)
        {
            SupersonicEvents.onOfferwallInitSuccessEvent();
        }
    }

    /// <summary>
    /// No offers here: nothing is shown and no credit is handed out.
    /// </summary>
    public void showOfferwall()
    {
    }

    public void onPause()
    {
    }

    public void onResume()
    {
    }
}

public class SupersonicConfig
{
    public static readonly SupersonicConfig Instance = new SupersonicConfig();

    public void setOfferwallCustomParams(Dictionary<string, string> customParams)
    {
    }

    public void setClientSideCallbacks(bool status)
    {
    }
}

public static class SupersonicEvents
{
    /// <summary>
    /// Subscribers to a failure event, added and removed with += and -= like an event's.
    /// </summary>
    public class ErrorEvent
    {
        private Delegate handlers;

        public static ErrorEvent operator +(ErrorEvent e, Delegate handler)
        {
            e = e ?? new ErrorEvent();
            e.handlers = Delegate.Combine(e.handlers, handler);
            return e;
        }

        public static ErrorEvent operator -(ErrorEvent e, Delegate handler)
        {
            if (e != null)
            {
                e.handlers = Delegate.Remove(e.handlers, handler);
            }
            return e;
        }
    }

    public static Action onOfferwallInitSuccessEvent;
    public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static ErrorEvent onOfferwallInitFailEvent;
    public static ErrorEvent onOfferwallShowFailEvent;
    public static ErrorEvent onGetOfferwallCreditsFailEvent;
}

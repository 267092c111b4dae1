/*
 * Connects the game to the Supersonic offerwall SDK: it starts the agent, sets the custom
 * parameters, and reacts to the SDK's events. IsInitialized becomes true only in the init success
 * event, and it gates showing the wall and forwarding app pause and resume. When the wall reports
 * credits, a popup shows the amount and a coroutine polls the game server until
 * UpdateCoinsFromGameServerCompleted clears the in-progress flag or ten polls have run. Event
 * handlers are attached in OnEnable and detached in OnDisable, so only an enabled instance
 * receives them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupersonicManager : MonoBehaviour
{
    #region PROPERTIES

    private const string gameID = "625";
    static SupersonicManager instance;
    public static bool IsInitialized { get; private set; }
    public static bool GameServerUpdateInProgress { get; private set; }

    #endregion

    #region PUBLIC METHODS

    public static void Initialize()
    {
        // The guard only stops re-entry after the init success event has fired; calls made before
        // that run the start sequence again.
        if (IsInitialized)
            return;
        
        Supersonic.Agent.start();

        Dictionary<string, string> customParams = new Dictionary<string, string>();
        customParams.Add("game_id", gameID);
        // The game_id parameter is attached to offerwall requests, and client-side callbacks are
        // enabled so credit events reach this component.
        SupersonicConfig.Instance.setOfferwallCustomParams(customParams);
        SupersonicConfig.Instance.setClientSideCallbacks(true);

        // The player's ID, as a string, is passed as the offerwall user ID.
        Supersonic.Agent.initOfferwall("YOUR_SUPERSONIC_APP_KEY", GameManager.Player.ID.ToString());
    }

    public static void ShowOfferwall()
    {
        if (IsInitialized)
            Supersonic.Agent.showOfferwall();
        else
            PopupManager.NewPopup(TranslationManager.GetTranslation("payment_offerwallOpenFail"), TranslationManager.GetTranslation("Okay"));
    }

    public static void UpdateCoinsFromGameServerCompleted()
    {
        GameServerUpdateInProgress = false;
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// First poll at 5 + 5 = 10 seconds, then every 5 seconds; with count capped at 10 the last
    /// possible poll is at 55 seconds.
    /// </summary>
    IEnumerator UpdateCoinsFromGameServer()
    {
        GameServerUpdateInProgress = true;
        int count = 0;
        yield return new WaitForSeconds(5f);
        // The flag is checked before each wait, so a completion arriving during a wait still lets
        // that one pending HandlePayment request go out.
        while(GameServerUpdateInProgress && count < 10)
        {
            count++;
            yield return new WaitForSeconds(5f);
            NetworkRequests.HandlePayment();
        }
    }

    void OfferwallInitSuccessEvent()
    {
        IsInitialized = true;
    }

    void OfferwallCreditSuccessEvent(Dictionary<string, object> dictionary)
    {
        // The credits entry is cast straight to string and put in place of %%VARIABLE%% in the
        // translated message.
        string creditAmount = (string)dictionary["credits"];
        PopupManager.NewPopup(TranslationManager.GetTranslation("payment_offerwallCreditSuccess").Replace("%%VARIABLE%%", creditAmount), TranslationManager.GetTranslation("Okay"));
        StartCoroutine(UpdateCoinsFromGameServer());
    }

    void OfferwallInitFailEvent(SupersonicError error)
    {
        IsInitialized = false;
    }

    void OfferwallOpenFailEvent(SupersonicError error)
    {
        PopupManager.NewPopup(TranslationManager.GetTranslation("payment_offerwallOpenFail"), TranslationManager.GetTranslation("Okay"));
    }

    void OfferwallCreditFailEvent(SupersonicError error)
    {
        PopupManager.NewPopup(TranslationManager.GetTranslation("payment_offerwallCreditFail"), TranslationManager.GetTranslation("Okay"));
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Each handler added here has a matching removal in OnDisable, which stops a disabled or
        // destroyed instance from getting events.
        SupersonicEvents.onOfferwallInitSuccessEvent += OfferwallInitSuccessEvent;
        SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallCreditSuccessEvent;
        SupersonicEvents.onOfferwallInitFailEvent += OfferwallInitFailEvent;
        SupersonicEvents.onOfferwallShowFailEvent += OfferwallOpenFailEvent;
        SupersonicEvents.onGetOfferwallCreditsFailEvent += OfferwallCreditFailEvent;
    }

    void OnDisable()
    {
        SupersonicEvents.onOfferwallInitSuccessEvent -= OfferwallInitSuccessEvent;
        SupersonicEvents.onOfferwallAdCreditedEvent -= OfferwallCreditSuccessEvent;
        SupersonicEvents.onOfferwallInitFailEvent -= OfferwallInitFailEvent;
        SupersonicEvents.onOfferwallShowFailEvent -= OfferwallOpenFailEvent;
        SupersonicEvents.onGetOfferwallCreditsFailEvent -= OfferwallCreditFailEvent;
    }

    void OnApplicationPause(bool isPaused)
    {
        // Pause and resume are forwarded to the SDK only once the offerwall has reported a
        // successful init.
        if (!IsInitialized)
            return;

        if (isPaused)
            Supersonic.Agent.onPause();
        else
            Supersonic.Agent.onResume();
    }

    #endregion
}

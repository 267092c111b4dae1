/*
 * Runs in-app purchases through the Unibill library, confirms each receipt with a payment server,
 * then has the game server handle the payment. The purchased package ID and receipt are kept in
 * PlayerPrefs and act as a pending-purchase flag. While both are set, new purchases are refused
 * and a loop resends the receipt every 30 seconds; Awake restarts that loop on the next launch. A
 * server reply of "ok" or "error" clears the pending state, and "ok" also polls the game server
 * until PaymentCompleted is called or ten attempts pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Unibill;
using UnityEngine;

public class PaymentManager : MonoBehaviour
{
	#region Instance

	private static PaymentManager instance;

	#endregion

	#region Public Variables

	/// <summary>
	/// GameID, Country and ServerID are sent as form fields and included in the request hash.
	/// </summary>
	public int GameID;
	public string Country;
	public int ServerID;

	#endregion

	#region Variables

	private static JsonArray paymentServerConfig;

    /// <summary>
    /// Static because the library's events are static; this stops a second subscription when a new
    /// instance wakes.
    /// </summary>
    private static bool unibillerSubscribed;
	/// <summary>
	/// Prevents a second Initialise call while the first is still running; OnBillerReady clears it.
	/// </summary>
	private static bool unibillerInitializing;

    /// <summary>
    /// Keeps UpdateFromGameServer polling; PaymentCompleted clears it.
    /// </summary>
    private static bool gameServerUpdateInProgress;

    #endregion

	#region Properties

	public static List<PaymentItem> PaymentItems { get; private set; }
	/// <summary>
	/// Uses the environment variable as the base when it is set and a fixed base otherwise, then
	/// appends the script name.
	/// </summary>
	private static string paymentURL { get { return (System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://pay.example/mobile/") + "mobilepay.php"; } }
	private static string secretKey { get { return "SECRET_KEY_PLACEHOLDER"; } }
	private static int payArtID { get { int payID_GooglePay = 71; return payID_GooglePay; } }
    /// <summary>
    /// Stored in PlayerPrefs so a purchase still waiting for confirmation survives a restart; an
    /// empty string means there is none.
    /// </summary>
    private static string savedPackageID { get { return PlayerPrefs.GetString("savedPackageID", string.Empty); } set { PlayerPrefs.SetString("savedPackageID", value); } }
    private static string savedShopReceipt { get { return PlayerPrefs.GetString("savedShopReceipt", string.Empty); } set { PlayerPrefs.SetString("savedShopReceipt", value); } }

	#endregion
    
	#region Functions

    private void Awake()
    {
        instance = this;

        if (!unibillerSubscribed)
        {
            Unibiller.onBillerReady += OnBillerReady;
            Unibiller.onPurchaseCompleteEvent += OnPurchased;
            Unibiller.onPurchaseFailed += OnPurchaseFailed;
            unibillerSubscribed = true;
        }

        // A purchase left unconfirmed by an earlier session is resent as soon as this instance
        // wakes.
        if (!string.IsNullOrEmpty(savedPackageID) && !string.IsNullOrEmpty(savedShopReceipt))
        {
            StartCoroutine(ServerPaymentLoop());
        }
    }

	private void OnDestroy()
	{
        if (unibillerSubscribed)
        {
            Unibiller.onBillerReady -= OnBillerReady;
            Unibiller.onPurchaseCompleteEvent -= OnPurchased;
            Unibiller.onPurchaseFailed -= OnPurchaseFailed;
            unibillerSubscribed = false;
        }
	}

	public static void SetPaymentServerConfig(List<PaymentItem> paymentItems)
	{
		PaymentItems = paymentItems;
	}

	public static void Initialize()
	{
		// Three cases: not started starts initialisation, already initialised calls the ready
		// handler directly so the payment window opens, and still initialising does nothing and
		// waits for the event.
		if (!Unibiller.Initialised && !unibillerInitializing)
		{
			unibillerInitializing = true;
			Unibiller.Initialise();
		}
		else if (Unibiller.Initialised)
		{
			instance.OnBillerReady(UnibillState.SUCCESS);
		}
	}

	public static void Purchase(string id)
	{
        // Either saved value being non-empty is enough to refuse a new purchase.
        if (string.IsNullOrEmpty(savedPackageID) && string.IsNullOrEmpty(savedShopReceipt))
        {
            Unibiller.initiatePurchase(id);
        }
        else
        {
            PopupManager.NewPopup(
                TranslationManager.GetTranslation("payment_alreadyPurchased"),
                TranslationManager.GetTranslation("payment_popupButton")
            );
        }
	}

	private void OnBillerReady(UnibillState state)
	{
		unibillerInitializing = false;
		// SUCCESS_WITH_ERRORS both opens the payment window and shows the error popup.
		if (state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS) { GameManager.GetGUIElement(typeof(GUIPayment)).Open(); }
		if (state == UnibillState.CRITICAL_ERROR || state == UnibillState.SUCCESS_WITH_ERRORS)
		{
			PopupManager.NewPopup(
				TranslationManager.GetTranslation("payment_errorIAPInit"),
				TranslationManager.GetTranslation("payment_popupButton")
			);
		}
	}

	private void OnPurchaseFailed(PurchaseFailedEvent purchaseFailedEvent)
	{
		if (purchaseFailedEvent.Reason == PurchaseFailureReason.PurchasingUnavailable)
		{
			PopupManager.NewPopup(
				TranslationManager.GetTranslation("payment_errorIAPDisabled"),
				TranslationManager.GetTranslation("payment_popupButton")
			);
		}
		else if (purchaseFailedEvent.Reason != PurchaseFailureReason.UserCancelled)
		{
			PopupManager.NewPopup(
				TranslationManager.GetTranslation("payment_errorIAPFailed"),
				TranslationManager.GetTranslation("payment_popupButton")
			);
		}
	}

	private void OnPurchased(PurchaseEvent purchaseEvent)
	{
		// The receipt is saved before the loop starts, so it is kept until the server answers.
		savedPackageID = purchaseEvent.PurchasedItem.LocalId;
		savedShopReceipt = purchaseEvent.Receipt;

        StartCoroutine(ServerPaymentLoop());

		MobileAppTrackingManager.TriggerEventPayment(purchaseEvent);
	}

    /// <summary>
    /// Sends the first request at once, then one every 30 s. Passes while Player is null do not
    /// count. After ten sends, the eleventh pass shows an error with the player ID and clears the
    /// state, which ends the loop. Requests are started without waiting for them, so slow replies
    /// can overlap.
    /// </summary>
    private IEnumerator ServerPaymentLoop()
    {
        int counter = 0;

		while (!string.IsNullOrEmpty(savedPackageID) && !string.IsNullOrEmpty(savedShopReceipt))
		{
            if (GameManager.Player != null)
            {
                counter++;
                if (counter <= 10)
                {
                    StartCoroutine(ServerPaymentRequest(savedPackageID, savedShopReceipt));
                }
                else
                {
                    string text = TranslationManager.GetTranslation("payment_errorPayment").Replace("%%VARIABLE%%", GameManager.Player.ID.ToString());
                    PopupManager.NewPopup(text, TranslationManager.GetTranslation("payment_popupButton"));
					savedPackageID = string.Empty;
					savedShopReceipt = string.Empty;
                }
            }
            
            yield return new WaitForSeconds(30.0f);
		}
    }

    private IEnumerator ServerPaymentRequest(string packageId, string shopReceipt)
    {
        // hashString = 'Ole9r' + secret + userid + spiel_id + land + server_id + payart_id + paket + zufallscode

        string randomString = GetRandomString();
        // The MD5 of this string is sent as hash together with the same values as separate fields,
        // so each part's order and formatting affect the result.
        string hashBase = "Ole9r" + secretKey + GameManager.Player.ID + GameID + Country + ServerID + payArtID + packageId + randomString;
        string hash = CreateMD5(hashBase);

        WWWForm form = new WWWForm();
        form.AddField("user", GameManager.Player.ID);
        form.AddField("game", GameID);
        form.AddField("land", Country);
        form.AddField("server", ServerID);
        form.AddField("payart", payArtID);
        form.AddField("packid", packageId);
        form.AddField("hash", hash);
        // A fresh random string is made for each request and goes both into the hash and into this
        // field.
        form.AddField("receipt_id", randomString);
        form.AddField("request", shopReceipt);

        WWW www = new WWW(paymentURL, form);

        yield return www;

        // A network error is only logged; the saved state stays, so the loop sends again.
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            ServerPaymentCallback(www.text);
        }
    }

    private void ServerPaymentCallback(string response)
    {
        // Any reply other than "ok" or "error" leaves the state as it is, so the loop retries.
        if (response == "ok")
        {
            StartCoroutine(UpdateFromGameServer());
            savedPackageID = string.Empty;
            savedShopReceipt = string.Empty;
        }
        else if (response == "error")
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("payment_errorIAPFailed"), TranslationManager.GetTranslation("payment_popupButton"));
            savedPackageID = string.Empty;
            savedShopReceipt = string.Empty;
        }
    }

    private string GetRandomString()
    {
        string chars = "abcdefghijklmnopqrstuvwxyz1234567890";

        string result = string.Empty;
        for (int i = 0; i < 16; i++)
        {
            // Builds 16 characters, each picked from the 36-character set.
            result += chars[UnityEngine.Random.Range(0, chars.Length)];
        }

        return result;
    }

    /// <summary>
    /// Waits 2 s, then up to ten times waits 4 s and calls HandlePayment, for at most about 42 s.
    /// The flag is checked before each wait, so one more call can follow a PaymentCompleted that
    /// arrives during a wait.
    /// </summary>
    private IEnumerator UpdateFromGameServer()
    {
        gameServerUpdateInProgress = true;
        int count = 0;

        // initial wait
        yield return new WaitForSeconds(2.0f);

        while (gameServerUpdateInProgress && count < 10)
        {
            count++;

            yield return new WaitForSeconds(4.0f);

            NetworkRequests.HandlePayment();
        }
	}

	public static void PaymentCompleted()
    {
        gameServerUpdateInProgress = false;
	}

	/* Encode */
	public static string CreateMD5(string txt)
    {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(txt));

        // BitConverter writes bytes as "AB-CD-…"; removing the dashes and lowering the case gives
        // 32 lowercase hex characters.
        return System.BitConverter.ToString(data).Replace("-", "").ToLower();
    }

    #endregion

	#region Subclasses
    
	/* PAYMENT-ITEMS */
    
	public class PaymentItem
	{
		public int Base;
		public int Bonus;
		public string Tier;
        public bool IsBonusOffer;

        public int Discount
        {
            // The percentage of Bonus over Base, rounded: Base 100 and Bonus 125 give 25.
            get { return Mathf.RoundToInt(((float)Bonus / (float)Base - 1.0f) * 100.0f); }
        }
	}
    
	#endregion
}

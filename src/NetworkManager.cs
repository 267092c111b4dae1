/*
 * Queues backend calls and sends them one at a time as form posts to the game server, passing each
 * decoded JSON reply to the caller's callback. AddRequest appends a request, dropping duplicates
 * according to the chosen check, and Update starts the head of the queue whenever nothing is
 * running. The running request stays at the head until RemoveRequest drops it, so retries resend
 * it and duplicate checks also see it. Delegates added through AddWaitForRequests run once the
 * queue has emptied.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkManager : MonoBehaviour {

    /// <summary>
    /// Request calls this only for a JSON object reply that is neither an error response nor a
    /// handled warning.
    /// </summary>
    public delegate void CallbackAction(IJsonResult callback);

    /// <summary>
    /// Sets what counts as a duplicate in AddRequest: Similar matches the function name, Precise
    /// matches the name plus the serialized request, and Nothing always queues.
    /// </summary>
    public enum RequestCancelCheckTypes { Similar, Precise, Nothing }
    private struct RequestData {

        public string Function;
        public WWWForm Form;

        public CallbackAction CallbackAction;

        /// <summary>
        /// Used in error logs and as the comparison key for Precise duplicate checks.
        /// </summary>
        public string DebugRequest;

    }

    /// <summary>
    /// Set in Awake, and the static members read it, so Awake must run before they are called.
    /// </summary>
    public static NetworkManager Instance;

    /// <summary>
    /// Set at the start of each Request coroutine and cleared only by RemoveRequest or by a
    /// scheduled retry; Update starts nothing while it is true.
    /// </summary>
    private bool requestInProgress;
    public static bool RequestInProgress {
        get {
            return Instance.requestInProgress;
        }
    }

    private int serverRequestRetries;

    public static bool IsDevServer { get; set; }
    public static bool ServerInProgress { get; private set; }

    private static string gameURL {
        get {
            return BaseGameURL + "server.php";
        }
    }
    public static string BaseGameURL {
        get {
            // When the environment variable is set, it overrides both hosts; otherwise IsDevServer
            // picks the server.
            return System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? (IsDevServer ? "https://dev.gameserver.example/" : "https://app.gameserver.example/");
        }
    }

    private List<RequestData> requestQueue = new List<RequestData>();
    private List<EventDelegate> waitForRequestQueue = new List<EventDelegate>();

    private static Dictionary<string, int> tp = null;

    #region Public
    public static void AddWaitForRequests(EventDelegate eventDelegate) {
        Instance.waitForRequestQueue.Add(eventDelegate);
    }

    /// <summary>
    /// The duplicate check also sees the request that is being sent, because it stays at index 0
    /// until it finishes. For example, with Similar a second "buy" call is ignored whatever its
    /// parameters, while Precise keeps it if its parameters serialize differently.
    /// </summary>
    public static void AddRequest(string function, JsonParser.JsonTable parameter, CallbackAction callbackAction, RequestCancelCheckTypes cancelCheckType = RequestCancelCheckTypes.Similar) {
        RequestData requestData = BuildRequestData(function, parameter, callbackAction);

        switch (cancelCheckType) {
            case RequestCancelCheckTypes.Precise:
                if (Instance.requestQueue.Exists((RequestData obj) => { return obj.Function == function && obj.DebugRequest == requestData.DebugRequest; })) {
                    return;
                }
                Instance.requestQueue.Add(requestData);
                break;
            case RequestCancelCheckTypes.Similar:
                if (Instance.requestQueue.Exists((RequestData obj) => { return obj.Function == function; })) {
                    return;
                }
                Instance.requestQueue.Add(requestData);
                break;
            case RequestCancelCheckTypes.Nothing:
                Instance.requestQueue.Add(requestData);
                break;
        }
    }

    /// <summary>
    /// Wraps the parameters as {"request": function, "data": parameter} and serializes them once
    /// into the single form field "data"; the same string also goes into DebugRequest.
    /// </summary>
    private static RequestData BuildRequestData(string function, JsonParser.JsonTable parameter, CallbackAction callbackAction) {
        JsonParser.JsonTable request = new JsonParser.JsonTable();
        request.Add("request", function);
        request.Add("data", parameter);
        string requestString = request.ToJson();
        WWWForm form = new WWWForm();
        form.AddField("data", requestString);
        return new RequestData() { Function = function, Form = form, CallbackAction = callbackAction, DebugRequest = function + ": Request: " + requestString };
    }
    #endregion

    #region Unity
    private void Awake() {
        Instance = this;
    }

    private void Update() {
        // StartCoroutine runs Request up to its first yield at once, so requestInProgress is
        // already true and the same head item is not started again next frame.
        if (!requestInProgress && requestQueue.Count > 0) {
            StartCoroutine(Request(requestQueue[0]));
        } else if (!requestInProgress && waitForRequestQueue.Count > 0) {
            EventDelegate.Execute(waitForRequestQueue);
            waitForRequestQueue.Clear();
        }
    }
    #endregion

    #region Backend Kommunikation
    /// <summary>
    /// A normal reply runs the callback, resets the retry count and dequeues the request, and an
    /// error response is logged and dequeued. Transport failures, empty downloads and non-object
    /// replies go through Retry, which leaves the request at the head for Update to resend.
    /// </summary>
    private System.Collections.IEnumerator Request(RequestData requestData) {
        requestInProgress = true;

        if (!string.IsNullOrEmpty(requestData.Function) && requestData.Form != null) {

            ServerInProgress = true;
            WWW www = new WWW(gameURL, requestData.Form);
            yield return www;
            ServerInProgress = false;

            // A reply with zero downloaded bytes is treated as a lost connection rather than a
            // server error.
            if (www.bytesDownloaded > 0) {

                if (www.error == null) {
                    // backend operating normally //

                    IJsonResult jsonData = Json.Decode(www.text);

                    // Erwartete JSON-Struktur, wenn Fehler / Warnung die nicht direkt von der App behandelt werden

                    if (jsonData.GetType() == typeof(JsonObject)) {
                        JsonObject data = jsonData.ToObject();

                        // Back-End: Fehler im Spielbetrieb 
                        if (data.ContainsKey("response") && data.GetString("response") == "error") {
                            RemoveRequest();
                            Debug.LogError(requestData.DebugRequest + "\nBackend Error: " + Truncate(www.text, 15000));
                        }
                        // Back-End: Warnung und Behebung eines Fehlers 
                        else if (!CheckWarning(data)) {
                            requestData.CallbackAction(jsonData.ToObject());
                            serverRequestRetries = 0;
                            RemoveRequest();
                        }
                    } else if (!Retry()) {
                        RemoveRequest();
                        Debug.LogError(requestData.DebugRequest + "\nWeird Server Response: " + Truncate(www.text, 15000));
                    }

                    // Backend: interner Fehler im Sinne von z.B "Backend/Datenbank ist nicht erreichbar"
                } else if (!Retry()) {
                    RemoveRequest();
                    Debug.LogError(requestData.DebugRequest + "\nServer Error: " + Truncate(www.error, 15000));
                }
            } else if (!Retry()) {
                ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.InternetConnection);
            }
        }
    }

    /// <summary>
    /// Index 0 is always the request that Update started, because new requests are only appended.
    /// </summary>
    private void RemoveRequest() {
        if (requestQueue.Count > 0) {
            requestQueue.RemoveAt(0);
        }
        requestInProgress = false;
    }

    /// <summary>
    /// Clearing requestInProgress lets the next Update resend the same head request; when retries
    /// run out, the caller decides whether to dequeue it.
    /// </summary>
    private bool Retry() {
        serverRequestRetries++;

        // Counts from zero, so the third failure in a row gives up; a successful callback or
        // giving up resets it, so the next request gets its own retries.
        if (serverRequestRetries <= 2) {
            requestInProgress = false;
            return true;
        } else {
            serverRequestRetries = 0;
            return false;
        }
    }
    #endregion

    #region Help
    /// <summary>
    /// Backend meldet eine außergewöhnliche  Situation, die nicht direkt über die normale App-Funktionalität zu beheben ist bzw. im Sinne des Spielflows liegt. 
    /// Diese Situationen im diese Methode verstecken, damit die restliche Applikation nicht aus allen Aktionen die Behandlung solche Warnings veranlassen muss. 
    /// </summary>
    /// <param name="data">JSONData der Backend-Response.</param>
    private static bool CheckWarning(JsonObject data) {
        // Returns true when the warning was handled here and the callback must be skipped, and
        // false to let the callback run.
        if (!data.ContainsKey("warning"))
            return false;

        string warning = data.GetString("warning");

        switch (warning) {

            // spezielle Betrachtung (bestimmte Situation)   
            case "silo":
            // Storage warnings open the full-storage dialog (true for the silo, false for the
            // shelter) but return false, so the callback still runs.
            case "silo full":
                ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(true);
                return false;
            case "shelter":
                ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(false);
                return false;

            // Backend meldet ein entsprechendes Problem. z.B ist die App/FarmVersion des Spieler zu niedrig und somit nicht mehr nutzbar. Der Spieler muss ein Farmupdate durchführen (wenn verfügbar).
            case "update app":
                ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.AppUpdate);
                break;
            case "maintenance":
                ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.Maintenance);
                break;
            case "database":
                ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.DatabaseInaccessible);
                break;
            case "banned":
                ((GUIError)GameManager.GetGUIElement(typeof(GUIError))).Initialize(GUIError.ErrorType.Ban);
                break;

            // kein Beachtung des Callbacks
            default:
                // An unknown warning is ignored, and the reply is handled as normal.
                return false;
        }
        // Only the update, maintenance, database and banned cases reach this line: they show an
        // error screen instead of running the callback.
        return true;
    }

    private string Truncate(string value, int maxLength) {
        // Null or empty text passes through unchanged; with maxLength 15000, a 20000-character
        // body keeps its first 15000 characters.
        if (string.IsNullOrEmpty(value)) return value;
        return value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }

    public static void Restart() {
        GameManager.GoBackToOwnFarm();
    }
    #endregion
}

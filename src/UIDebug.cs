using UnityEngine;
using System.Collections.Generic;

public class UIDebug : MonoBehaviour {
  private static UIDebug instance;
  public UILabel LogLabel;
  public UILabel FPSLabel;
  public UIButton ShowHideButton;
  public List<GameObject> DebugObjects;
  private int updateTimes;
  private float time;
  private bool alreadyLoggedError;
  

  /// <summary>
  /// This throws if no UIDebug has woken yet, or if LogLabel is unassigned.
  /// </summary>
  public static bool InDebugMode {
    get { return instance.LogLabel.gameObject.activeSelf; }
  }

  #region Unity Events

  private void OnEnable() {
    Application.RegisterLogCallback(HandleException);
    // An error saved by the previous session is reported once on the next enable, then removed.
    if (PlayerPrefs.HasKey("lastError")) {
      NetworkRequests.LogError(PlayerPrefs.GetString("lastError", "undefined"));
      alreadyLoggedError = true;
      PlayerPrefs.DeleteKey("lastError");
    }
  }

  private void OnDisable() {
    Application.RegisterLogCallback(null);
  }

  /// <summary>
  /// Handles the exception, which gets thrown, if something bad happened
  /// </summary>
  private void HandleException(string condition, string stackTrace, LogType type) {
    if (string.IsNullOrEmpty(stackTrace)) {
      // Unity passes no trace for some messages; the first four frames are skipped to leave out
      // the log plumbing.
      var serverStackTrace = new System.Diagnostics.StackTrace(4, true);
      stackTrace = serverStackTrace.ToString();
    }
    // With 15 or more popups open, the error is neither stored nor acted on, to avoid looping on
    // popups that themselves fail.
    if (PopupManager.GetPopupsOpenCount() < 15) //sometimes  this error message gets thrown in a loop -> dont display it
                                                //download fails because there is a popup
                                                //popup could not be opened because download fails -> infinity loop
    {
      if (type == LogType.Exception || type == LogType.Error) {
        // Only the first error per window is stored, and it sends the player back to their own
        // farm; Update clears the flag every 200 seconds.
        if (!alreadyLoggedError) {
          PlayerPrefs.SetString("lastError", condition + " || " + stackTrace);
          PlayerPrefs.Save();
          alreadyLoggedError = true;
          GameManager.GoBackToOwnFarm();
        }
      }
    }
  }

  private void Awake() {
    instance = this;
    //Initialize the ShowHideButton
    if (ShowHideButton != null && LogLabel != null) {
      ShowHideButton.onClick.Clear();
      ShowHideButton.onClick.Add(new EventDelegate(this, "ChangeActiveState"));
      LogLabel.gameObject.SetActive(false);
	}
	// DebugObjects must be assigned in the inspector, or this throws.
	DebugObjects.ForEach(obj => obj.SetActive(false));
  }

  private void Update() {
    time += Time.deltaTime;
    if (time > 200) {
      time = 0;
      alreadyLoggedError = false;
    }
  }

  #endregion

  private void ChangeActiveState() {
    if (LogLabel.gameObject.activeSelf) {
      LogLabel.gameObject.SetActive(false);
    } else {
      LogLabel.gameObject.SetActive(true);
    }
  }

  /// <summary> This function is for debug purposes only. The first parameter is at the first place,
  /// when displaying the content. Every other parameter is displayed sorted with a "," after that. </summary>
  /// <param name="objs">Objects.</param>
  public static void Log(params object[] objs) {
    // The newest message goes on top, and the label text grows without limit.
    string msg = string.Empty;
    for (int i = 0; i < objs.Length; i++) {
      if (i == 0) {
        msg += objs[i].ToString();
      } else {
        msg = msg + ", " + objs[i];
      }
    }

    instance.LogLabel.text = msg + "\n" + instance.LogLabel.text;
  }
}

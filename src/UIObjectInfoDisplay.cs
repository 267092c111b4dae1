using UnityEngine;

/// <summary>
/// This script can be attached to a UIWidget and displays some infomation (icon, info text, etc.)
/// The prefered format of the UIWidget is a UITable with an background icon, which is the screen widget, in the inspector.
/// </summary>
public class UIObjectInfoDisplay : MonoBehaviour {
  /// <summary>
  /// This variable directs to the label, which you like to change (for example food cost).
  /// </summary>
  public UILabel InfoDisplayLabel;

  /// <summary>
  /// This variable directs the the sprite, which contains information about the object.
  /// </summary>
  public UISprite InfoDisplaySprite;

  /// <summary>
  /// This variable directs to the button, which can perfom an action (for example let a player visit a farm).
  /// This is only used, if there are more then one objects, which are a InfoDisplay and have one, too.
  /// </summary>
  public UIButton InfoDisplayButton;

  /// <summary>
  /// This variable holds the appearance tween, which has to play when the InfoDisplay is destorying.
  /// </summary>
  public UITweener DestructionTween;

  /// <summary>
  /// Objects should stay on the map/farm itself, so this bool variable is usually on false.
  /// When true, the information display will only update the position when the user interacts
  /// with the UI.
  /// </summary>
  public bool OnlyMoveWhileUserInput;

  #region Private Variables
  private Transform TransformObject;
  private Vector2 ScreenPositionChange;
  private float Timer;
  private string Text;
  private Vector3 PositionChange;
  private Vector3 MoveChangePerSecond;
  private float MoveTimer;
  private bool DestroyAfterMove;
  private Vector3 lastTransformPosition;

  #endregion

  /// <summary>
  /// The object is spawned far off-screen, then placed at once, so it never appears at the origin
  /// for a frame.
  /// </summary>
  public static UIObjectInfoDisplay CreateNewInfoDisplay(UIObjectInfoDisplay infoDisplayPrefab, Transform transformObject, Vector2 screenPositionChange = new Vector2()) {
    var newInfoDisplay = ((GameObject)Instantiate(infoDisplayPrefab.gameObject, new Vector3(-1000, 0, -1000), Quaternion.identity)).GetComponent<UIObjectInfoDisplay>();
    newInfoDisplay.TransformObject = transformObject;
    newInfoDisplay.ScreenPositionChange = screenPositionChange;
    newInfoDisplay.PositionChange = new Vector3();
    // -1 marks the timer and the move as inactive; Update checks each for >= 0.
    newInfoDisplay.Timer = -1;
    newInfoDisplay.MoveTimer = -1;
    
    newInfoDisplay.transform.parent = UICamera.mainCamera.transform;
    newInfoDisplay.transform.localScale = Vector3.one;
    newInfoDisplay.PlaceInfoDisplay();
    return newInfoDisplay;
  }   

  private void Update() {
    if (MoveTimer >= 0) {
      // PositionChange is a world-space offset from the tracked object, added before projecting it
      // to the screen.
      PositionChange += MoveChangePerSecond * Time.deltaTime;
      MoveTimer -= Time.deltaTime;
      // DestroyAfterMove only applies once the move time has run out.
      if (MoveTimer <= 0 && DestroyAfterMove)
      {
        Destroy();
      }
    }
    if (TransformObject) {
      // The display is repositioned while the camera is moving, during a move action, or, unless
      // OnlyMoveWhileUserInput is set, when the object has moved more than 0.001.
      if (CameraController.IsInAction || MoveTimer >= 0 || 
          (!OnlyMoveWhileUserInput && Vector3.Distance(TransformObject.position, lastTransformPosition) > 0.001f)) {
        PlaceInfoDisplay();
      }
    }
    if (Timer >= 0 && InfoDisplayLabel != null) {
      // The label is rewritten only when the timer crosses a whole second, not every frame.
      if (Timer - Time.deltaTime <= Mathf.Floor(Timer)) {
        InfoDisplayLabel.text = Text + TimeAddon.ConvertSecondsToTimeString(Mathf.FloorToInt(Timer), TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
      }
      Timer -= Time.deltaTime;
    }
  }

  /// <summary>
  /// This function places the info display on the screen at the position of the defined object + the position change
  /// </summary>
  public void PlaceInfoDisplay() {
    if (TransformObject) {
      lastTransformPosition = TransformObject.position;
      // The object is projected with the game camera, then unprojected with the UI camera. The z
      // of 0 is kept, since only x and y are passed.
      Vector2 viewPoint = Camera.main.WorldToScreenPoint(lastTransformPosition + PositionChange);
      transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3() { x = (viewPoint + ScreenPositionChange).x, y = (viewPoint + ScreenPositionChange).y });
      if (InfoDisplaySprite != null) {
        // Displays lower on screen get a higher depth and draw over those above them: each 8 units
        // of y changes the depth by one, counted from y = -400.
        InfoDisplaySprite.depth = -20 - (int)((transform.localPosition.y + 400) / 8);
      }
    }
  }

  public void Activate() {
    gameObject.SetActive(true);
  }

  public void Deactivate() {
    gameObject.SetActive(false);
  }

  /// <summary>
  /// This function enables/disables the button of the info display.
  /// </summary>
  /// <param name="state"></param>
  public void SetButtonEnabled(bool state) {
    if (InfoDisplayButton != null) {
      InfoDisplayButton.isEnabled = state;
    }
  }

  /// <summary>
  /// This function destorys the object. If a destruction tween is set, a fade out animation starts playing.
  /// </summary>
  public void Destroy() {
    // Playing the tween is a first pass: the tween is cleared after it starts, so the callback
    // into Destroy on finish takes the else branch and removes the object.
    if (DestructionTween != null && gameObject.activeInHierarchy) {
      if (InfoDisplayButton) {
        // The button is removed first, so it cannot be clicked during the fade.
        Destroy(InfoDisplayButton);
      }
      if (DestructionTween is TweenPosition)
      {
        (DestructionTween as TweenPosition).@from = transform.localPosition;
      }
      EventDelegate destructionDelegate = new EventDelegate(this, "Destroy");
      if (!DestructionTween.onFinished.Contains(destructionDelegate)) {
        DestructionTween.onFinished.Add(destructionDelegate);
      }
      DestructionTween.ResetToBeginning();
      DestructionTween.PlayForward();
      DestructionTween = null;
    } else {
      Destroy(gameObject);
    }
  }

  /// <summary>
  /// This function changes the text from InfoDisplayLabel.
  /// </summary>
  /// <param name="text"></param>
  public void ChangeText(string text) {
    if (InfoDisplayLabel != null) {
      Text = text;
      InfoDisplayLabel.text = text;
    } else {
      Debug.LogWarning("You want to change the text from an InfoDisplay, but you need to set the InfoDisplayLabel in the object.");
    }
  }

  public void ChangeButtonEvent(EventDelegate buttonEvent) {
    if (InfoDisplayButton != null) {
      InfoDisplayButton.onClick.Clear();
      InfoDisplayButton.onClick.Add(buttonEvent);
    } else {
      Debug.LogWarning("You want to change an event from an InfoDisplay, but you need to set the InfoDisplayButton in the object.");
    }
  }

  public void ChangeSprite(string spriteName, UIAtlas spriteAtlas = null) {
    if (InfoDisplaySprite != null) {
      if (spriteAtlas != null) {
        InfoDisplaySprite.atlas = spriteAtlas;
      }
      InfoDisplaySprite.spriteName = spriteName;
    } else {
      Debug.LogWarning("You want to change a sprite from an InfoDisplay, but you need to set the InfoDisplaySprite in the object.");
    }
  }

  public void ChangeTimer(int timer) {
    if (InfoDisplayLabel != null) {
      // The label shows Text followed by the countdown, so ChangeText should be called first to
      // set the prefix.
      Timer = timer;
    } else {
      Debug.LogWarning("You need to set the InfoDisplayLabel in the object, if you want to use a timer.");
    }
  }

  public void SetMoveAction(Vector3 moveChange, float moveTimer, bool destroyAfterMove = false) {
    // moveTimer must be positive; at zero the per-second step is infinite and the move check never
    // runs.
    MoveChangePerSecond = moveChange / moveTimer;
    MoveTimer = moveTimer;
    DestroyAfterMove = destroyAfterMove;
  }
}

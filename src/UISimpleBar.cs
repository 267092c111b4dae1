using UnityEngine;

/// <summary>
/// Fills a sprite to currentValue / maxValue of the size it had at Awake and writes "current / max"
/// into the label.
/// </summary>
public class UISimpleBar : MonoBehaviour {
    public UISprite Bar; //Bar als UISprite
    public UILabel Text; //Anzeige der Werte als UILabel
    [SerializeField]
    private float currentValue; //aktueller Wert
    [SerializeField]
    private float maxValue; //maximaler Wert
    [SerializeField]
    private bool changeColor;
    [SerializeField]
    private Color colorNormal;
    [SerializeField]
    private Color colorValueReached;

    public Vector2 SizeMax { get; private set; } //Max-Wert der Bar, die das UISimpleBar haben kann

    public float CurrentValue {
        get {
            return currentValue;
        }
        set {
            // Values above maxValue are clamped, but a negative value is stored as its absolute
            // value, so -5 shows a bar of 5.
            if (value <= maxValue) {
                currentValue = Mathf.Abs(value);
            } else {
                currentValue = maxValue; 
            }
            // The label shows the rounded value as passed, not the clamped one, so 120 with max
            // 100 reads "120" while the bar is full.
            currentValueText = Mathf.Round(value).ToString();
            UpdateGraphics();
        }
    }

    public float MaxValue {
        get {
            return maxValue;
        }
        set {
            // A zero max is replaced by 1 so the width division in UpdateGraphics never divides by
            // zero.
            if (Mathf.Abs(value) <= 0.0f) {
                maxValue = 1.0f;
            } else {
                maxValue = Mathf.Abs(value);
            }
            // As with the current value, the label keeps the raw rounded input, so setting 0
            // displays "0" although maxValue is 1.
            maxValueText = Mathf.Round(value).ToString();
            UpdateGraphics();
        }
    }

    private string currentValueText; //Anzeige im aktuellen Wert
    private string maxValueText; //Anzeige im maximalen Wert
    public bool ShowMaxValue = true; //Bestimmt, ob der maximale Wert angezeigt wird
    public bool Horizontal = true; //Legt fest, ob die Bar vertikal oder horizontal ist (false = vertikal)

	#region Monobehaviour Implementations
	/// <summary>
	/// SizeMax must be captured before any setter runs, since UpdateGraphics scales the sprite and
	/// would otherwise read an already shrunk width.
	/// </summary>
	void Awake() {
        //Zuweisung des maximalen Wert der Bar, der durch die Graphik vorgegeben wird
        SizeMax = new Vector2(Bar.width, Bar.height);

        //Zuweisung des momentanen Wertes
        CurrentValue = currentValue;
        // Runs after CurrentValue, so the current value was clamped against the serialized max,
        // not the corrected one.
        MaxValue = maxValue;
        UpdateGraphics();
	}
	#endregion

    //Methode zur Aktualisierung der Graphik
    private void UpdateGraphics() {
        // Example: currentValue 30, maxValue 120, SizeMax.x 200 gives a width of 50.
        if (Bar != null) {
            if (Horizontal) {
                //Herleitung des momentanen Wertes der UISimpleBar (in einem Dreisatz)
                Bar.width = Mathf.RoundToInt(currentValue / (float)maxValue * SizeMax.x);

                //Überprüfung, ob der Wert normal gesetzt worden ist
                if (Bar.width < 0 || Bar.width > SizeMax.x) {
                    // An out-of-range width collapses to empty rather than being clamped to full.
                    Bar.width = 0;
                }
            } else { //Hier ist die Bar vertikal

                //Herleitung des momentanen Wertes der UISimpleBar (in einem Dreisatz)
                Bar.height = Mathf.RoundToInt(currentValue / (float)maxValue * SizeMax.y);

                //Überprüfung, ob der Wert normal gesetzt worden ist
                if (Bar.height < 0 || Bar.height > SizeMax.y) {
                    Bar.height = 0;
                }
            }
            // The colour switches only once the value reaches or passes the max.
            if (changeColor) {
                if (currentValue >= maxValue) {
                    Bar.color = colorValueReached;
                } else {
                    Bar.color = colorNormal;
                }
            }
        }

        if (Text != null) {
            //Anzeige des Textes
            Text.text = currentValueText;

            //Wenn der maximale Wert angezeigt werden soll, wird der Text des maximalen Werts auch angezeigt
            if (ShowMaxValue) {
                Text.text += " / " + maxValueText;
            }
        }
    }
}

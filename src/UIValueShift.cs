using UnityEngine;

/// <summary>
/// Splits BaseValue between two currencies with a scrollbar; the side with the smaller rate is
/// computed from the bar and the other side gets the remainder.
/// </summary>
public class UIValueShift : MonoBehaviour {
    public float ExchangeRateLeft; //Wechselkurs von rechter zu linker Währung
    public float ExchangeRateRight; //Wechselkurs von linker zu rechter Währung

    public int BaseValue; //Der Standartwert, der getauscht wird. Der Übergang zwischen beiden Währungen wird anhand der Wechselkurse auf Richtigkeit geprüft

    public int ValueLeft { get; private set; } //Wert auf der linken Seite
    public int ValueRight { get; private set; } //Wert auf der rechten Seite

    [SerializeField]
    private UIButtonPressed shiftLeft; //Button, mit der das Verhältnis der beiden Währungen geändert wird
    [SerializeField]
    private UIButtonPressed shiftRight; //Button, mit der das Verhältnis der beiden Währungen geändert wird
    [SerializeField]
    private UIScrollBar scrollBar; //Scrollleiste zur Überprüfung der Wechselkursgrenze
    [SerializeField]
    private UILabel labelLeft; //Wert auf der linken Seite
    [SerializeField]
    private UILabel labelRight; //Wert auf der rechten Seite

	#region MonoBehaviour Implementations
	void Awake() {
        EventDelegate eventDelegate = new EventDelegate(this, "ChangeScrollbarValue");
        // Checking Contains first keeps a second Awake from registering the same handler twice.
        if (!scrollBar.onChange.Contains(eventDelegate)) {
            scrollBar.onChange.Add(eventDelegate);
        }

        eventDelegate = new EventDelegate(this, "OnClickButtonLeft");
        if (!shiftLeft.onPress.Contains(eventDelegate)) {
            shiftLeft.onPress.Add(eventDelegate);
        }

        eventDelegate = new EventDelegate(this, "OnClickButtonRight");
        if (!shiftRight.onPress.Contains(eventDelegate)) {
            shiftRight.onPress.Add(eventDelegate);
        }

        // Computes the labels once at start so they match the scrollbar's initial position.
        ChangeScrollbarValue();
	}
	#endregion

    /// <summary>
    /// Standartwerte für den Wechsel zurücklegen
    /// </summary>
    public void ResetValues() {
        ChangeScrollbarValue();
    }

    //Methode zur Berechnung und Grenzüberprüfung
    private void ChangeScrollbarValue() {
        // Example for the left branch: BaseValue 100, ExchangeRateLeft 2, bar at 0.25 gives
        // ValueLeft 150 and ValueRight 100 - 75 = 25.
        if (ExchangeRateLeft <= ExchangeRateRight) {
            ValueLeft = Mathf.RoundToInt(BaseValue * (1.0f - scrollBar.value) * ExchangeRateLeft);
            int maxValueLeft =(int)(BaseValue * ExchangeRateLeft);
            if (ValueLeft > maxValueLeft) {
                ValueLeft = maxValueLeft;
            }

            // Flooring the converted amount means the right side gets the remainder of whatever
            // the left side could not fully buy.
            ValueRight = BaseValue - Mathf.FloorToInt(ValueLeft / ExchangeRateLeft);
        } else {
            ValueRight = Mathf.RoundToInt(BaseValue * (scrollBar.value) * ExchangeRateRight);
            int maxValueRight = (int)(BaseValue * ExchangeRateRight);
            if (ValueRight > maxValueRight) {
                ValueRight = maxValueRight;
            }

            ValueLeft = BaseValue - Mathf.FloorToInt(ValueRight / ExchangeRateRight);
        }


        labelLeft.text = ValueLeft.ToString();
        labelRight.text = ValueRight.ToString();
    }

    //Methode, wenn der Knopf gedrückt wird (runter Taste)
    private void OnClickButtonLeft() {
        if (ExchangeRateLeft <= ExchangeRateRight) {
            // Moves the bar by exactly one unit of the computed side; the value is recomputed
            // through the scrollbar's onChange handler, not here.
            scrollBar.value = 1.0f - ((ValueLeft + 1.0f) / (float)ExchangeRateLeft / (float)BaseValue);
        } else {
            scrollBar.value = ((ValueRight - 1.0f) / (float)ExchangeRateRight / (float)BaseValue);
        }
    }

    //Methode, wenn der Knopf gedrückt wird (hoch Taste)
    private void OnClickButtonRight() {
        if (ExchangeRateLeft <= ExchangeRateRight) {
            scrollBar.value = 1.0f - ((ValueLeft - 1.0f) / (float)ExchangeRateLeft / (float)BaseValue);
        } else {
            scrollBar.value = ((ValueRight + 1.0f) / (float)ExchangeRateRight / (float)BaseValue);
        }
    }
}

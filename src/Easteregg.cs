using System.Collections;
using UnityEngine;

public class Easteregg : Building
{
    [SerializeField]
    private Type type;
    private bool isActive;

    public enum Type
    {
        ConstructionWork
    }

    public override void Action(bool overPin)
    {
        // Each action toggles the effect, so a second tap sets isActive false and ends the
        // coroutine on its next frame.
        isActive = !isActive;

        if (isActive)
        {
            switch (type)
            {
                case Type.ConstructionWork:
                    StartCoroutine(ConstructionWorkCoroutine());
                    return;
            }
        }
    }

    private IEnumerator ConstructionWorkCoroutine()
    {
        float timer = 5;
        float value = -1;

        while (isActive)
        {
            timer -= Time.deltaTime;

            // Ends the shake after about five seconds.
            isActive &= timer >= 0;

            // The sign flips every frame, so the yaw swings by 0.15 degrees back and forth.
            Camera.main.transform.localEulerAngles += new Vector3(0, 0.15f * value, 0);
            value *= -1;

            yield return null;
        }

        // After an odd number of frames the last swing is taken back.
        if (value > 0)
        {
            Camera.main.transform.localEulerAngles += new Vector3(0, 0.15f * value, 0);
        }
    }
}

/*
 * Cycles the tap charge mode through None, Normal, Strong and Wipe with a top-right button
 * labelled with the current mode; type mirrors that mode as 0 to 3.
 */
using UnityEngine;

public class ChargeModeSwitcher : MonoBehaviour
{
    private int type;

    // Use this for initialization
    void Start()
    {
        // Syncs type to the mode already set, so the first press moves to the next mode; any other
        // mode leaves type at 0.
        var mode = TapDetector.GetChargeMode();
        if (mode == _ChargeMode.None)
            type = 0;
        else if (mode == _ChargeMode.Normal)
            type = 1;
        else if (mode == _ChargeMode.Strong)
            type = 2;
        else if (mode == _ChargeMode.Wipe)
            type = 3;
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width - 150, 40, 130, 40), TapDetector.GetChargeMode().ToString()))
        {
            // Example: Strong is 2, so a press gives 3 (Wipe); the next press wraps 4 to 0 (None).
            type++;

            if (type > 3)
                type = 0;

            if (type == 0)
                TapDetector.SetChargeMode(_ChargeMode.None);
            else if (type == 1)
                TapDetector.SetChargeMode(_ChargeMode.Normal);
            else if (type == 2)
                TapDetector.SetChargeMode(_ChargeMode.Strong);
            else if (type == 3)
                TapDetector.SetChargeMode(_ChargeMode.Wipe);
        }
    }
}

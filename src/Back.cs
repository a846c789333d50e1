/*
 * Draws a corner button; pressing it loads the _Menu scene.
 */
using UnityEngine;

public class Back : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 130, 35), "Back to Menu"))
            Application.LoadLevel("_Menu");
    }
}

/*
 * Logs each frame while the left touch input is pressed, and draws the screen position and left
 * and right press states as an on-screen label.
 */
using fwp.halpers;
using UnityEngine;

public class TestTouch : MonoBehaviour
{
    GUIStyle gs;

    void Update() {
        if ( InputTouchWrapper.leftPressed ) {
            Debug.Log("left");
        }
    }

    void OnGUI() {
        // Built on the first OnGUI call, so the font size is computed once and kept after later
        // screen changes.
        if ( gs == null ) {
            gs = new GUIStyle();
            gs.fontSize = HalperGuiStyle.getPropSizedTextSize(2.0f);
        }

        string txt = string.Empty;

        txt += "\n position : " + InputTouchWrapper.screenPosition;
        txt += "\n left     pressing : " + InputTouchWrapper.leftPressing;
        txt += "\n right    pressing : " + InputTouchWrapper.rightPressing;
        GUI.Label(new Rect(10f, 10f, 800.0f, 1000f), txt, gs);
    }

}

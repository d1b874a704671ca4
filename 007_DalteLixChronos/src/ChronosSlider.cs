/*
 * Draws a top-left box a fifth of the screen wide, whose slider reads the Chronos scale and writes
 * the dragged value back on each OnGUI call.
 */
using UnityEngine;

namespace DalteLix.Chronos
{
    public class ChronosSlider : MonoBehaviour
    {
        private void OnGUI()
        {
            float width = Screen.width * 0.2f;

            GUI.BeginGroup(new Rect(10, 10, width, 90), GUI.skin.box);
            GUI.Label(new Rect(10, 10, width - 20, 30), "Chronos");
            Chronos.instance.SetTimeScale
            (
                GUI.HorizontalSlider(new Rect(10, 50, width - 20, 30), Chronos.instance.GetTimeScale(), 0.0001f, 1f)
            );
            GUI.EndGroup();
        }
    }
}

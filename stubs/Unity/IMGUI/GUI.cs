// Stand-in for UnityEngine's immediate-mode GUI: there is no renderer, so nothing is drawn; a button a host or test presses by its label is clicked the next time one is drawn with that label, and no other control is clicked or dragged.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly List<string> s_Pressed = new List<string>();

        static GUI()
        {
            StandIn.Engine.Resetting += s_Pressed.Clear;
        }

        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Press(string label)
        {
            s_Pressed.Add(label);
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return s_Pressed.Remove(text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return value;
        }

        public static void BeginGroup(Rect position, GUIStyle style)
        {
        }

        public static void EndGroup()
        {
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return GUI.Button(default, text);
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }

        public bool richText { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }
}

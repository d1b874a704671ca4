using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// exposes public base things
/// like Input system class/indexers for vanilla API access
/// </summary>
public static class TiniesInputSystem
{
    public class InputIndexers
    {
        /// <summary>
        /// Returns null when no keyboard is connected, so callers must handle a null control.
        /// </summary>
        public UnityEngine.InputSystem.Controls.ButtonControl this[Key key] => Keyboard.current == null ? null : Keyboard.current[key];
    }

    private static InputIndexers _input = new InputIndexers();

    public static bool isFrameReleased(Key k)
    {
        // The null-conditional plus "== true" turns a missing keyboard into false instead of
        // throwing.
        return Input[k]?.wasReleasedThisFrame == true;
    }

    public static bool isFramePressed(Key k)
    {
        return Input[k]?.wasPressedThisFrame == true;
    }

    public static bool isPressed(Key k)
    {
        return Input[k]?.isPressed == true;
    }
    
    /// <summary>
    /// holds the input actions of the game (new InputSystem)
    /// </summary>
    public static InputIndexers Input => _input;
}

/*
 * Two serializable enums naming gamepad face, trigger, shoulder and menu buttons, and the two
 * sticks plus the directional pad.
 */
using System;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public enum GamepadButton
    {
        ButtonNorth,
        ButtonEast,
        ButtonWest,
        ButtonSouth,
        LeftTrigger,
        RightTrigger,
        LeftShoulder,
        RightShoulder,
        SelectButton,
        StartButton,
    }

    [Serializable]
    public enum GamepadStick
    {
        LeftStick,
        RightStick,
        DPad,
    }
}

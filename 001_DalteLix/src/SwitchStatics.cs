/*
 * Switch controller queries. Both detection helpers return false, so IsSwitchJoys and IsSwitchPro
 * are false.
 */
using UnityEngine;

public class SwitchStatics
{
    static bool IsAnyProControllerConnected()
    {
        return false;
    }

    static bool IsAnyJoyConConnected()
    {
        return false;
    }
    static public bool IsSwitchJoys => !IsAnyProControllerConnected() && IsAnyJoyConConnected();
    static public bool IsSwitchPro => IsAnyProControllerConnected();
}

/*
 * Portal whose invert flag swaps its in and out labels; modules also read this flag to mirror the
 * side test.
 */
using UnityEngine;

public class ZonePortalInvert : ZonePortal
{
    [Header("portal:invert")]
    public bool invert;

    public override string getInLabel()
    {
        if (invert) return base.getOutLabel();
        return base.getInLabel();
    }

    public override string getOutLabel()
    {
        if (invert) return base.getInLabel();
        return base.getOutLabel();
    }
}

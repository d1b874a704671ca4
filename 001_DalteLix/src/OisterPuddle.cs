/*
 * Liquid that accepts every brain but applies no effect each update.
 */
using DalteLix.Factory;
using UnityEngine;

public class OisterPuddle : OisterLiquid
{
    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }

    protected override void ActOn(BrainBase brain)
    {
    }
}

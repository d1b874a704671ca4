/*
 * Each update shows or hides the SpriteRenderer on the child named "visual", depending on whether
 * the shutter is open. Acting on a brain is always allowed and does nothing.
 */
using UnityEngine;

[System.Obsolete]
public class OisterLightShutter : OisterActor<BrainBase>
{
    public IShutter shutter;

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if (shutter.isInOpenPosition())
        {
            transform.Find("visual").GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            transform.Find("visual").GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    protected override void ActOn(BrainBase brain)
    {
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
}

/*
 * A hatch that only opens, with its opened state saved in a TaveDoor blob. Opening triggers the
 * animation and sound, disables every blocker collider, records the save and makes the hatch
 * unfindable. Materialize calls Open again when the save says the hatch is already open.
 */
using fwp.industries.facebook;
using fwp.save;
using UnityEngine;
using UnityEngine.Serialization;

public class OisterHatch : OisterTouchable, iTiniesSavable, iTiniesFacebook
{
    [FormerlySerializedAs("colids")]
    public Collider2D[] blockers;

    TaveDoor save => SaveBlob as TaveDoor;

    public override iTinyBlob createBlob()
    {
        return new TaveDoor(this);
    }

    public bool isOpened()
    {
        return save.IsOpen;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        if (save.IsOpen)
        {
            Open();
        }
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        // There is no way to close it; every interaction calls Open.
        Open();
    }

    public void Open()
    {
        LaunchAnimation();
        DeactivateBlockers();
        save.Set(true);
        SetFindable(false);
    }

    void LaunchAnimation()
    {
        Appearance.SetTrigger("open");
        FmodWrapper.Wrapper.playGlobalEmitter("hatch_bark_opening");
    }

    void DeactivateBlockers()
    {
        foreach (Collider2D col in blockers)
        {
            col.enabled = false;
        }
    }

    public override string stringify()
    {
        return base.stringify() + stringifyFormatStatus(isOpened(), "opened");
    }
}

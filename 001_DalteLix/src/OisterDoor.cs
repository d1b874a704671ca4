/*
 * A door that can be opened and closed, with its open state kept in a saved TaveDoor blob that
 * starts from openByDefault. Open and Close each set the animator's "open" bool, play the matching
 * sound, switch the blocker colliders (enabled when the door is closed) and write the save.
 * Materialize applies the saved state again.
 */
using fwp.industries.facebook;
using fwp.save;
using UnityEngine;

public class OisterDoor : OisterTouchable, iTiniesSavable, iTiniesFacebook
{
    public bool openByDefault = false;

    public Collider2D[] blockers;

    protected override bool isVerbose()
    {
        return base.isVerbose() ||
               Terbosity.IsToggled(TerbositySection.interactor);
    }

    TaveDoor save => SaveBlob as TaveDoor;

    //-----------------------------------------------------------

    public override iTinyBlob createBlob()
    {
        var door = new TaveDoor(this);
        // The default goes into the newly created blob, and reactMaterialize then opens or closes
        // the door to match it.
        door.Set(openByDefault);
        return door;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        if (save.IsOpen)
        {
            Open();
            return;
        }

        Close();
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        Toggle();
    }

    // ---- Utility

    public void Toggle()
    {
        if (save.IsOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Toggle(bool open)
    {
        // A request that matches the current state does nothing, so no animation or sound replays.
        if (open == save.IsOpen)
        {
            return;
        }

        if (open)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    private void Open()
    {
        LaunchAnimation(true);
        SetBlockersActive(false);
        save.Set(true);
    }

    void Close()
    {
        LaunchAnimation(false);
        SetBlockersActive(true);
        save.Set(false);
    }

    void LaunchAnimation(bool open)
    {
        Appearance.SetBool("open", open);

        if (open)
        {
            FmodWrapper.Wrapper.playSpecificEmitter(getLocalEmitterContains("DoorOpen"));
        }
        else
        {
            FmodWrapper.Wrapper.playSpecificEmitter(getLocalEmitterContains("DoorClose"));
        }
    }

    void SetBlockersActive(bool value)
    {
        // Each entry in blockers is dereferenced, so the array must not hold null slots.
        foreach (Collider2D col in blockers)
        {
            col.enabled = value;
        }
    }
}

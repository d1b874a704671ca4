/*
 * A portal zone whose crossed state lives in a saved unlockable blob, so with oneShot set it works
 * only once, even across saves. Crossing out of a box or into a gate flags it: the save is set,
 * and with oneShot the component also opts out of delay, disables itself and unsubscribes from
 * TinyFacebook. On materialize, an unlocked oneShot portal flags itself again, and the eval
 * overrides reject further crossings.
 */
using UnityEngine;
using fwp.save;
using fwp.industries.facebook;

public class ZonePortalOnce : ZonePortalInvert, iTiniesSavable
{
    [SerializeField] protected bool oneShot;
    TaveUnlockable save => SaveBlob as TaveUnlockable;
    public override iTinyBlob createBlob() => new TaveUnlockable(this);

    /**
     * two ways to be indefinitely deactivated 
     * - save.IsUnlock + oneShot : in reactMaterialize pour trigger une fois les reactCrossIn/Out events
     * - ZoneCross without collider, portal leveled to second -1                : shut down by needUpdate() 
     */
    protected override bool needUpdate() => isOnceCrossed() == false && base.needUpdate();
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if (oneShot && save.IsUnlock) flaggedAsCrossed();
    }

    public void setCrossed() => flaggedAsCrossed();

    /// <summary>
    /// Both checks return false whenever oneShot is off, so non-oneShot portals never block on the
    /// save.
    /// </summary>
    bool hasCrossedOnce() => oneShot == false ? false : save.IsUnlock;
    public bool isOnceCrossed() => oneShot == false ? false : save.IsUnlock;

    void flaggedAsCrossed()
    {
        if (save == null) serialize();
        if (!save.IsUnlock) save.Set(true);
        // Without oneShot the save is still set, but the portal stays enabled.
        if (oneShot && enabled)
        {
            optOutDelay();
            enabled = false;

            TinyFacebook.unsub(this);
        }
    }

    protected override void reactCrossOut(iZoneCrosser crosser)
    {
        if (IsBox) flaggedAsCrossed();
        base.reactCrossOut(crosser);
    }
    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        if (IsGate) flaggedAsCrossed();
        base.reactCrossIn(crosser);
    }

    protected override bool evalCrossIn(iZoneCrosser crosser)
    {
        if (oneShot && hasCrossedOnce()) return false;
        return base.evalCrossIn(crosser);
    }
    protected override bool evalCrossOut(iZoneCrosser crosser)
    {
        if (oneShot && hasCrossedOnce()) return false;
        return base.evalCrossOut(crosser);
    }

    #region 

    [ContextMenu("reactivate")]
    void cmOneShotReset()
    {
        // Clears the save and re-enables the component, but does not subscribe it to TinyFacebook
        // again.
        save.Set(false);
        enabled = true;
    }

    #endregion
}

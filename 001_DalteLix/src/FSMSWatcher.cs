/*
 * Holds a list of child FSMs and registers itself with TinyFacebook from build until destroy, so
 * it can be found as an FSMSWatcher while it is alive.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using fwp.industries.facebook;

/// <summary>
/// Gathers the FSMs below this object and keeps them deactivated at build time.
/// </summary>
[System.Obsolete("don't use")]
public class FSMSWatcher : TiniesObject, iTiniesFacebook
{
    public PlayMakerFSM[] fsms;

    protected override void build()
    {
        base.build();
        TinyFacebook.sub<FSMSWatcher>(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TinyFacebook.unsub(this);
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        // Fills the list once when it is unset, or again on a forced pass; inactive children are
        // included so FSMs that are already off stay tracked.
        if (fsms == null | force) {
            List<PlayMakerFSM> listF = new List<PlayMakerFSM>();
            PlayMakerFSM[] fs = this.transform.GetComponentsInChildren<PlayMakerFSM>(true);
            foreach (PlayMakerFSM f in fs) {
                listF.Add(f);
            }
            fsms = listF.ToArray();
        }
    }

    protected override void validateBuild(bool force = false)
    {
        base.validateBuild(force);
        foreach (PlayMakerFSM f in fsms) {
            // Only FSMs that are still active get the warning, which names the object, before
            // being switched off.
            if (f.gameObject.activeSelf) {
                UnityEngine.Debug.LogWarning("[FSM][INTE] "+f.gameObject.name+" is still activated ?");
                f.gameObject.SetActive(false);
            }
        }
    }
}

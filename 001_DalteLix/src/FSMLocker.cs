/*
 * Keeps a set of PlayMaker FSMs switched off until the zTico portal is crossed, then drives them
 * with area events. On materialize it hooks the portal's onCross: an entering cross switches each
 * inactive FSM object on, or sends EnterArea to one already running, and a leaving cross sends
 * sendExit and then LeaveArea. Dematerialize clears the hook, and the validate and build steps
 * gather the FSMs and switch them off ahead of time.
 */
using System.Collections.Generic;
using DalteLix.Anify;
using HutongGames.PlayMaker;
using UnityEngine;

public class FSMLocker : TiniesPresence
{
    public const string cross_enter = "EnterArea";
    public const string cross_exit = "LeaveArea";

    /// <summary>
    /// Sent before LeaveArea on exit; when it is empty or null, neither event is sent, so leaving
    /// the zone does nothing.
    /// </summary>
    [HutongGames.PlayMaker.Tooltip("send when exiting zone")]
    public string sendExit = "off";

    public ZonePortalInvert zTico;
    public PlayMakerFSM[] fsms;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.fsm);
    }

    protected override void build()
    {
        base.build();
        // This runs only in the editor, where a scene may have been saved with FSMs left on; they
        // must start off so that the first entering cross activates them.
        if (Application.isEditor)
        {
            foreach (PlayMakerFSM f in fsms)
            {
                if (f.gameObject.activeSelf) {
                    f.gameObject.SetActive(false);
                }
            }
        }
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        zTico.onCross += (portal, crosser, cross) =>
        {
            if (cross)
            {
                foreach (PlayMakerFSM f in fsms)
                {
                    if (f == null)
                        continue;
                    
                    // An FSM switched on here starts fresh and gets no EnterArea on this cross;
                    // only FSMs that are already running receive the event.
                    if (!f.gameObject.activeSelf) {
                        f.gameObject.SetActive(true);
                    } else {
                        f.SendEvent(cross_enter);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(sendExit)) {
                    foreach (PlayMakerFSM f in fsms)
                    {
                        if (f == null)
                            continue;
                        
                        f.SendEvent(sendExit);
                        f.SendEvent(cross_exit);
                    }
                }
            }
        };
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        // Assigning null drops every handler on the portal's onCross, not only the one added in
        // reactMaterialize.
        zTico.onCross = null;
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (force)
        {
            PlayMakerFSM[] childs = GetComponentsInChildren<PlayMakerFSM>(true);
            PlayMakerFSM[] parents = GetComponentsInParent<PlayMakerFSM>(true);
            List<PlayMakerFSM> all = new List<PlayMakerFSM>();
            all.AddRange(childs);
            all.AddRange(parents);
            fsms = all.ToArray();
        }
    }

    protected override void validateBuild(bool force = false)
    {
        base.validateBuild(force);
        foreach (PlayMakerFSM f in fsms)
        {
            f.gameObject.SetActive(false);
        }
    }
}

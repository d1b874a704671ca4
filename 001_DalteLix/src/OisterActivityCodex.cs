/*
 * Opens the encyclopedia overlay on the configured codex type; it is a plain trigger without a
 * landlord, returns no conditions, and uses "codex:" plus the type name as its cinematic blocker
 * uid.
 */
using System.Collections;
using System.Collections.Generic;
using DalteLix.Tico;
using UnityEngine;

public class OisterActivityCodex : OisterActivityTrigger
{
    [Header("codex")]
    [SerializeField]
    MetaType codexType;



    protected override Ticond[] GetTiconds() { return (null); }

    protected override string GetActivityCinematicBlockerUid() { return "codex:" + codexType.ToString(); }

    protected override IEnumerator execTriggerActivity()
    {
        yield return (base.execTriggerActivity());

        OverlayEncyclopedia codex = null;
        TiniesOverlay.openOverlay<OverlayEncyclopedia>(TiniesOverlays.codex, (ovl) => { codex = ovl; });
        // The overlay arrives through the callback, so openCodex can only be called after this
        // wait.
        yield return (new WaitUntil(() => { return (codex!=null); }));

        codex.openCodex(codexType);

        yield return (new WaitUntil(() => { return (codex == null); }));
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
    }


}

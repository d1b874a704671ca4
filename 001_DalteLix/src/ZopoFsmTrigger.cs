/*
 * A portal that can be one-shot and sends a named event to a PlayMaker FSM on crossing in. Entry
 * is allowed only when the base checks pass and all conditions are satisfied.
 */
using UnityEngine;
using DalteLix.Tico;
using MackySoft.SerializeReferenceExtensions;
using static FmodWrapper;

public class ZopoFsmTrigger : ZonePortalOnce
{
    public string eventName = "Launch";
    [SerializeReference, SubclassSelector] public Ticond[] conditions;
    public PlayMakerFSM fsm;

    protected override void build()
    {
        base.build();
        // The team check is opted into only when there are conditions.
        if (conditions.Length > 0) optinTeamCheck();
    }

    protected override bool evalCrossIn(iZoneCrosser crosser)
    {
        if (base.evalCrossIn(crosser) == false) return false;
        return TicoUtility.ConditionsAreSatisfied(conditions);

    }

    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        base.reactCrossIn(crosser);
        TicoutSendPlaymakerEventBase.pmSendEvent(fsm, eventName, true);
    }

    protected override void drawGizSelec()
    {
        base.drawGizSelec();
        // When selected, draws a green line to the FSM's object.
        if (fsm != null) Debug.DrawLine(transform.position, fsm.gameObject.transform.position, Color.green);
    }
}

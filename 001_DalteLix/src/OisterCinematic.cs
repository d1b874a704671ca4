/*
 * On materialize, if all availability conditions hold, subscribes to the zone portal's crossing
 * event and sets the state to PLAY; on dematerialize it unsubscribes and sets COMPLETED. Each
 * crossing then sends a PlayMaker event to the FSM: "launch" when entering and "completion" when
 * leaving.
 */
using FMODUnity;
using HutongGames.PlayMaker;
using System;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;
using UnityEngine.Playables;

public class OisterCinematic : OisterBase
{
    [Header("setup")]
    public ZopoTico zopo;
    public PlayMakerFSM fsm;   

    [Header("availability")]
    [SerializeReference, SubclassSelector]
    public Ticond[] conditions;

    [Header("outcomes")]
    [SerializeReference, SubclassSelector]
    public Ticout[] outcomesCompletion;

    [Serializable]
    public enum CinematicState
    {
        OFF, PLAY, PAUSE,COMPLETED
    }
    [ReadOnly] public CinematicState state;

    const string _launch = "launch";
    const string _wait = "wait";
    const string _completion = "completion";

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        // When the conditions fail, nothing subscribes and the state keeps its previous value, so
        // crossings have no effect.
        if (!TicoUtility.ConditionsAreSatisfied(conditions)) return;
        
        zopo.onCross += onCross;
        state = CinematicState.PLAY;
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        // Removing a handler that was never added is a no-op for C# events, so this also runs
        // cleanly when the conditions had blocked the subscription.
        if (zopo != null) zopo.onCross -= onCross;
        state = CinematicState.COMPLETED;
    }

    /// <summary>
    /// Only the crossing direction is used; the portal and crosser arguments are ignored.
    /// </summary>
    void onCross(ZonePortal zopo,iZoneCrosser crosser,bool enter)
    {
        if (enter)
        {
            TicoutSendPlaymakerEventBase.pmSendEvent(fsm, _launch, true);
        }
        else
        {
            TicoutSendPlaymakerEventBase.pmSendEvent(fsm, _completion, false);
        }
        
    }
}

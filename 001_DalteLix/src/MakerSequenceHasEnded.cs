/*
 * Branches the FSM by sending ok when the linked sequencer has ended and nok otherwise.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class MakerSequenceHasEnded : MakerSequencer
{
    public FsmEvent ok;

    public FsmEvent nok;

    protected override void ExecMaker()
    {
        Fsm.Event(Sequencer.HasEnded ? ok : nok );
    }
}

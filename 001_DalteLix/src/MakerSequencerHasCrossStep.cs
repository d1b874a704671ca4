/*
 * A maker that fires isSatisfied or isNotSatisfied on its FSM, depending on whether the sequencer
 * reports the named step as crossed.
 */
using HutongGames.PlayMaker;

public class MakerSequencerHasCrossStep : MakerSequencer
{
	public string stepName;
	public FsmEvent isSatisfied;
	public FsmEvent isNotSatisfied;

	protected override void ExecMaker()
	{
		Fsm.Event(Sequencer.hasCrossStep(stepName) ? isSatisfied : isNotSatisfied);
	}
}

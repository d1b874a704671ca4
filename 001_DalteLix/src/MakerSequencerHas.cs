/*
 * A maker that fires isSatisfied or isNotSatisfied on its FSM, depending on whether the sequencer
 * holds the marker.
 */
using HutongGames.PlayMaker;

public class MakerSequencerHas : MakerSequencer
{
	public string marker;
	public FsmEvent isSatisfied;
	public FsmEvent isNotSatisfied;

	protected override void ExecMaker()
	{
		Fsm.Event(Sequencer.hasMarker(marker) ? isSatisfied : isNotSatisfied);
	}
}

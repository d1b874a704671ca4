/// <summary>
/// A maker that reports the current FSM state to the sequencer as a step through feedStep.
/// </summary>
public class MakerSequencerStep : MakerSequencer
{
	protected override void ExecMaker()
	{
		Sequencer.feedStep(State);
	}
}

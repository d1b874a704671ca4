/*
 * A maker that tells the sequencer its linked FSM is ready, passing whether to start the first
 * step automatically.
 */
using HutongGames.PlayMaker;

public class MakerSequencerBroadcastSetup : MakerSequencer
{
	public bool autoStartFirstStep;

	protected override void ExecMaker()
	{
		Sequencer.EventLinkedFsmIsReady(autoStartFirstStep);
	}
}

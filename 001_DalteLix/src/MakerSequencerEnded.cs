/// <summary>
/// A maker that, once save data is ready, reports the end of the sequence to the sequencer through
/// feedEnd.
/// </summary>
public class MakerSequencerEnded : MakerSequencer
{

	protected override void ExecMaker()
	{
		if (Sequencer == null) return;
		Sequencer.feedEnd();
	}

}

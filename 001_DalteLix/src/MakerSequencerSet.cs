/// <summary>
/// A maker that sets the given marker on the sequencer once save data is available.
/// </summary>
public class MakerSequencerSet : MakerSequencer
{
	public string marker;

	protected override void ExecMaker()
	{
		Sequencer.setMarker(marker);
	}
}

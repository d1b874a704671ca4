/*
 * A maker that launches the sequencer step named after the step GameObject.
 */
using HutongGames.PlayMaker;

public class MakerSequencerGoToStep : MakerSequencer
{
	public FsmGameObject step;

	protected override void ExecMaker()
	{
		// Square brackets are removed, so a GameObject named "[intro]" launches step "intro".
		string s = step.Value.name.Replace("[", "");
		s = s.Replace("]", "");

		Sequencer.makerLaunch(s);
	}
}

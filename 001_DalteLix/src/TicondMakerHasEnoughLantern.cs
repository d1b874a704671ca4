using HutongGames.PlayMaker;

[ActionCategory("Ticond Maker")]
public class TicondMakerHasEnoughLantern : FsmStateAction
{
	public int requestedCount;
	public FsmEvent isSatisfied;
	public FsmEvent isNotSatisfied;

	public override void OnEnter()
	{
		base.OnEnter();

		uint lanternStepNumber = GlobalVillageFeatures.Instance.lanternCount;

		// Satisfied while the lantern count is at most requestedCount, e.g. requestedCount 2 and a
		// count of 3 is not satisfied.
		bool statement = requestedCount >= lanternStepNumber;

		Fsm.Event(statement ? isSatisfied : isNotSatisfied);

		//if we don't finish here the plugin might destroy state and perform callback to plugin destroyed.
		Finish();
	}
}

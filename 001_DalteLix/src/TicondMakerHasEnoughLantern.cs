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

		// Satisfied once the lantern count reaches requestedCount, e.g. requestedCount 2 and a count
		// of 3 is satisfied.
		bool statement = lanternStepNumber >= requestedCount;

		Fsm.Event(statement ? isSatisfied : isNotSatisfied);

		//if we don't finish here the plugin might destroy state and perform callback to plugin destroyed.
		Finish();
	}
}

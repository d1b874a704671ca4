using HutongGames.PlayMaker;
using DalteLix.Tico;

public abstract class FsmStateTicondAction : FsmStateAction
{
	public FsmBool not;
	public FsmEvent isSatisfied;
	public FsmEvent isNotSatisfied;

	private Ticond ticond;

	protected abstract Ticond CreateTicond();

	public sealed override void OnEnter()
	{
		base.OnEnter();

		// The ticond is created once and reused, so later changes to the fields are not seen; only
		// `not` is reapplied each time.
		if (ticond == null) ticond = CreateTicond();

		ticond.not = not.Value;

		// Sends exactly one of the two events per entry.
		Fsm.Event(ticond.IsSatisfied() ? isSatisfied : isNotSatisfied);

		//if we don't finish here the plugin might destroy state and perform callback to plugin destroyed.
		Finish();
	}

	public sealed override void OnExit()
	{ }
}

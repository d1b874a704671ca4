/*
 * A base PlayMaker action that logs its enter and exit. log prints only when the fsm terbosity
 * section is toggled on. It defaults the log context to the FSM's GameObject and prefixes the
 * action type and state name in bold.
 */
using HutongGames.PlayMaker;
using fwp.verbosity;

public class TiniesFsmMaker : FsmStateAction
{
	public override void OnEnter()
	{
		log("maker.enter");
		base.OnEnter();
	}

	public override void OnExit()
	{
		log("maker.exit");
		base.OnExit();
	}


	protected void log(string msg, object tar = null)
	{
		if (!Terbosity.IsToggled(TerbositySection.fsm)) return;

		if (tar == null) tar = Fsm.GameObject;
		UnityEngine.Debug.Log("<b>" + GetType() + ":" + State.Name + "</b>   " + msg, tar as UnityEngine.Object);
	}
}

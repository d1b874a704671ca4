/*
 * A base PlayMaker action that waits until the FsmSequencer has save info, then runs the
 * subclass's ExecMaker once and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public abstract class MakerSequencer : TiniesFsmMaker
{
	private FsmSequencer seq;


	/// <summary>
	/// Looks on the FSM owner first, then on its immediate parent, and caches a hit. A miss is not
	/// cached, so every access repeats the search and the error logs.
	/// </summary>
	protected FsmSequencer Sequencer
	{
		get
		{
			if (seq != null) { return seq; }

			if (seq == null)
				seq = Owner.GetComponent<FsmSequencer>();
			if (seq == null)
				seq = Owner.transform.parent.GetComponent<FsmSequencer>();

			if (seq == null)
			{
				Debug.LogError("can't locate sequencer");
				Debug.LogError("sequencer must be on immediat parent of FSM");
			}
			return seq;
		}
	}


	protected abstract void ExecMaker();


	/// <summary>
	/// Without a sequencer the action finishes at once, so ExecMaker never runs for this state
	/// entry.
	/// </summary>
	public sealed override void OnEnter()
	{
		base.OnEnter();
		if (Sequencer == null)
		{
			log("no sequencer ? SKIPPING maker " + Fsm.GameObject.name + ":" + GetType());
			Finish();
			return;
		}
		log("sequencer.wait for save data... " + Sequencer.name);
	}

	/// <summary>
	/// Polls every frame until save info is present, then executes and finishes, so ExecMaker runs
	/// once per state entry.
	/// </summary>
	public sealed override void OnUpdate()
	{
		base.OnUpdate();

		if (!Sequencer.HasSaveInfo) return;

		exec();
		Finish();
	}

	private void exec()
	{
		log("maker.exec");
		ExecMaker();
	}

}

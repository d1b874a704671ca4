/*
 * Keeps the PlayMakerFSM on the same object switched off from build until setupInternalEarly, so
 * the FSM does not run before that setup step. Validation fills the reference from the same
 * GameObject and marks the object dirty.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TiniesFsmController : TiniesObject
{
	[ReadonlyAttribute]
	[SerializeField] private PlayMakerFSM fsm;


	protected override void build()
	{
		base.build();
		fsm.enabled = false;
	}

	protected override void validateInstance(bool force)
	{
		base.validateInstance(force);

		if (fsm == null) { fsm = GetComponent<PlayMakerFSM>(); setDirty(); }
	}

	protected override void setupInternalEarly()
	{
		base.setupInternalEarly();
		fsm.enabled = true;
	}
}

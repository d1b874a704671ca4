/*
 * Plays the assigned FMOD Studio emitter through FmodWrapper and completes without waiting for
 * playback.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutPlayFMODEmitter : Ticout
{
	public FMODUnity.StudioEventEmitter emitter;

	override public void Execute(Action onDone)
	{
		FmodWrapper.Wrapper.playSpecificEmitter( emitter,"");
		onDone?.Invoke ();
	}
}

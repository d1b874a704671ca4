/*
 * Sends the postcard "<fsm GameObject name>_done" to the PO&cine post office and marks the active
 * save dirty. A null fsm only logs an error. It completes either way.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutEndCinematicEvent : Ticout
{

	public HutongGames.PlayMaker.Fsm fsm;
	public override void Execute (Action onDone)
	{
		if(fsm == null){
			Debug.LogError("no fsm given to end cinematic event ?");
		}
		else{
			PostOffice.fetchPost("PO&cine").sendPostcard(fsm.GameObject.name+"_done");
			SaveMgr.SaveActive.setDirty("cinematic ended");
		}

		onDone?.Invoke();
	}
}

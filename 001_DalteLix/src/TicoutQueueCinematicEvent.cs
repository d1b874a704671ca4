/*
 * Sends fsmName as a postcard to the PO&cine post office when the name is non-empty and the office
 * exists, then completes.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutQueueCinematicEvent : Ticout
{
	public string fsmName;
	public override void Execute (Action onDone)
	{
		if(!string.IsNullOrEmpty(fsmName)){
			var po = PostOffice.fetchPost("PO&cine");
			po?.sendPostcard(fsmName);
		}
		onDone?.Invoke ();
	}
}

/*
 * Hides the phyla found under phylaUid through the phylas manager. An unknown uid is only logged.
 * onDone runs in both cases.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using fwp.localizator;

[Serializable]
public class TicoutPhylaStop : Ticout
{
	
	public string phylaUid;
	override public void Execute(Action onDone)
	{
		var phyla = CommonUiMgr.instance.phylas.getPhylaByUid(phylaUid);
		if(phyla == null){
			TiniesCoreLogs.logInte("no phyla #"+phylaUid+" present ; uid for non-persistent?");
		}else{
			CommonUiMgr.instance.phylas.hide (phyla);
		}
		onDone?.Invoke ();
	}
}

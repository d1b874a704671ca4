/*
 * Opens a phyla on a critter tiny brain to show an action or an emotion. A non-empty phylaUid
 * makes the phyla persistent and lets an existing phyla with that uid be reused. Otherwise a new
 * one is fetched by type and given a generated name.
 */
using UnityEngine;
using System;
using DalteLix.Singleton;
using DalteLix.Tico;


[Serializable][System.Obsolete("see KappaToExpress")]
public class TicoutPhylaStart : Ticout
{
	public BrainSelector parent;

	[TooltipAttribute("action OU emotion")]
	public PhylaActions action;
	public PhylaEmotions emotion;

	[HeaderAttribute("to identify the phila and interact with it later on")]
	public string phylaUid;
	/// <summary>
	/// Action is checked first, so when both action and emotion are non-zero the type is actions.
	/// </summary>
	PhylaType getPhylaType(){
		if(action!=0){
			return PhylaType.actions;
		}
		if(emotion!=0){
			return PhylaType.emotions;
		}
		return (PhylaType.none);
	}

	[HeaderAttribute("negative is infinite")]
	public float lifetime = -1;

	override public void Execute(Action onDone) {
		

		// A brain that is not a BrainCritterTiny makes the cast return null, and the action just
		// completes.
		var brain = parent.Get() as BrainCritterTiny;
		if(brain == null){
			onDone?.Invoke();
			return;
		}
		var isPersistant = false;
		// The result is persistent exactly when phylaUid is non-empty.
		if(!string.IsNullOrEmpty(phylaUid)){
			isPersistant = phylaUid.Length>0;
		}
		
		var phyla = CommonUiMgr.instance.phylas.getPhylaByUid(phylaUid);
		if (phyla==null){
			phyla = CommonUiMgr.instance.phylas.fetch( getPhylaType());
			string name = "phyla";
			if (isPersistant){
				name+="_"+phylaUid;
			}else{
				name+="_eph";
			}
			// Random.Range with ints excludes the maximum, so the suffix runs from 1000 to 9998,
			// as in phyla_eph_4521.
			name+="_"+UnityEngine.Random.Range(1000, 9999);
			phyla.overrideName(name);
		}else{
			Debug.Log("recycled phyla#"+phylaUid, phyla);
		}
		// The enum value is cast to uint. When both action and emotion are non-zero, the emotion
		// value is the one applied.
		uint visability = 0;
		if(action!=0){
			visability = (uint)action;
		}
		if(emotion!=0){
			visability = (uint)emotion;
		}

		phyla.setupPhyla(visability);
		phyla.attachToBrain(brain);
		phyla.persistant = isPersistant;
		phyla.openPhyla(lifetime);
		onDone?.Invoke ();
	}
}

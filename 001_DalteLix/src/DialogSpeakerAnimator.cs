/*
 * Tracks the speaking character during a dialog. SetCurrentSpeaker finds a speaker by name, stops
 * the previous one only when the speaker really changes, then starts the new one with a persistent
 * bubble and a talking animator flag. The look-at methods flip the current speaker's visual toward
 * a target by comparing X positions.
 */
using DalteLix.Phyla;
using UnityEngine;

public class DialogSpeakerAnimator
{
	public BrainCritterTiny currentSpeakerBrain;
	private KappaToExpress kapExpress;
	private PhylaBubble bubble;
	
	public void lookAtSelection(){
		var target = TinySelector.instance.getCurrentTiny();
		if(target==null){
			return;
		}
		lookAt(target);
	}

	public void lookAtJob(string job){
		if(string.IsNullOrEmpty(job)){
			return;
		}
		var target = SignatureTiny.browse(job);
		if(target==null){
			return;
		}
		lookAt(target);
	}

	private void lookAt(TiniesMiomeObject target){
		if (target == null) {
			return;
		}
		if (currentSpeakerBrain == null) {
			return;
		}
		var tgt=TicoutOrder.Flip.Right;
		// The target on the left flips left; equal X counts as right.
		if (target.positionX - currentSpeakerBrain.positionX<0) {
			tgt=TicoutOrder.Flip.Left;
		}
		currentSpeakerBrain.Appearance.FlipVisual(tgt==TicoutOrder.Flip.Left);
	}

	public void SetCurrentSpeaker(string speaker){
		// n'arreter le speaker courant QUE si on change réellement d'interlocuteur.
		if (currentSpeakerBrain != null){
			// The same speaker on consecutive lines keeps talking uninterrupted.
			if (currentSpeakerBrain.signature.Identity.compare(speaker)){
				return;
			}
			MakeCurrentSpeakerStopTalking();
		}
		currentSpeakerBrain = SignatureTiny.browse(speaker);
		if (currentSpeakerBrain == null){
			Debug.LogWarning("dialog.speaker    <color=red> NO SPEAKER " + speaker + " PRESENT</color>");
		}
		if (currentSpeakerBrain != null) {
			// May be null; SetTalkActive then only sets the animator flag.
			kapExpress = currentSpeakerBrain.GetConcreteCapacityOfType<KappaToExpress>();
			MakeCurrentSpeakerTalk();
		}
	}

	public void MakeCurrentSpeakerTalk(){
		SetTalkActive(true);
	}

	public void MakeCurrentSpeakerStopTalking(){
		SetTalkActive(false);
	}

	private void SetTalkActive(bool value){
		if (kapExpress != null){
			if(value){
				PhylaBubble bubble=new PhylaBubble(){
					bubble="circle", 
					content="generic/suspension", 
					persistent=true
				};
				kapExpress.Express(bubble,0);
			}else{
				kapExpress.Stop();
			}
		}
		// With no speaker found this does nothing.
		currentSpeakerBrain?.Appearance.SetBool("override_talking",value);
	}
}

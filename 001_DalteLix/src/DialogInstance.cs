/*
 * Runs one dialog sequence line by line. The constructor hooks the shared dialog view, takes the
 * silence lock and immediately plays the first line. Each time the view reports a line finished,
 * onViewFinished advances curLine or, past the last line, releases the camera, speaker, black bars
 * and lock, then notifies the dialog manager. The end callback fires later and only through
 * onDelayed.
 */
using DalteLix.Phyla;
using System;
using Cinemachine;
using DalteLix.Singleton;
using fwp.localizator.dialog;
using UnityEngine;
using DalteLix;

public class DialogInstance {

	private TiniesDialogMgr dialor;
	private UiDialog viewDialog;
	public DataTiniesDialog seq;
	private DataDialogParameters parameters;
	private Action onFinished;
	private DialogSpeakerAnimator speakerAnimator;

	/// <summary>
	/// Resolved on every access, so the dialog camera locator must exist whenever a line focuses a
	/// talker or the dialog ends.
	/// </summary>
	private CinemachineVirtualCamera vcam=>CameraResourcesLocator.instance.dialogVCam;
	
	public bool HasDelay{
		get {
			return parameters.delayAfter>0f;
		}
	}
	public float Delay{
		get {
			return parameters.delayAfter;
		}
	}

	public DialogInstance(DataTiniesDialog seq, DataDialogParameters parameters) : this(seq,parameters,null){
	}

	/// <summary>
	/// -1 means no line showing; isDialogActive depends on it.
	/// </summary>
	int curLine=-1;
	public DialogInstance(DataTiniesDialog seq, DataDialogParameters parameters, Action dialogEnded){
		if(seq==null){
			Debug.LogError("no sequence given ?");
			return;
		}
		dialor=TiniesDialogMgr.Instance;
		this.parameters = parameters;
		this.seq = seq;
		this.onFinished = dialogEnded;
		this.speakerAnimator=new DialogSpeakerAnimator();
		viewDialog=CommonUiMgr.instance.dialog;
		// Subscribe before setFirstLine, since the first line plays right away and the view
		// reports back through this handler.
		viewDialog.lineWritingFinishedListeners+=onViewFinished;
		viewDialog.listenInputs(true, !parameters.keepControl);
		if (parameters.blackbars) {
			CommonUiMgr.instance.blackBars.setActivation(true);
		}
		CommonUiMgr.instance.silenceLock.sub(this);
		// With an empty lines array this finishes at once, so onDialogFinished is called during
		// construction.
		setFirstLine();
	}

	private void setFirstLine(){
		curLine=-1;
		onViewFinished();
	}

	public void markPlayed(){
		string uid = seq.getDialogUid();
		if(string.IsNullOrEmpty(uid)){
			return;
		}
		TiniesDialogMgr.MarkDialogAsPlayed(uid);
	}

	private void setVCamera(Vector2 position, bool activity){
		// A zero vector means leave the position alone and only toggle the camera; a talker
		// exactly at the origin does not move it either.
		if (position.sqrMagnitude != 0){
			var pos = vcam.transform.position;
			pos.x=position.x;
			pos.y=position.y;
			vcam.transform.position=pos;
		}
		vcam.enabled =activity;
	}

	public bool isInterruptingInputs(){
		return !parameters.keepControl;
	}

	private void setupLine(int lineIndex){
		DataTiniesDialogLine line = seq.lines[lineIndex];
		speakerAnimator.SetCurrentSpeaker(line.talker);
		if(parameters.focusTalker && speakerAnimator.currentSpeakerBrain!=null){
			setVCamera(speakerAnimator.currentSpeakerBrain.position,true);
		}
		if(parameters.facingSelected){
			speakerAnimator.lookAtSelection();
		}else if(!string.IsNullOrEmpty(parameters.facingJob)){
			speakerAnimator.lookAtJob(parameters.facingJob);
		}
		viewDialog.PlayDialogLine(line);
		curLine=lineIndex;
	}

	private void onViewFinished(bool skipWholeDialog=false){
		// Pushing past the end forces the finish branch: with 3 lines, a skip gives 4, which is
		// not below 3.
		int nextLine = curLine+1;
		if(skipWholeDialog){
			nextLine = seq.lines.Length+1;
			Debug.LogWarning(" >>> skipped >>> to last line to force end of dialog");
		}
		
		if(nextLine<seq.lines.Length){
			setupLine(nextLine);
			return;
		}
		// The dialog vcam that focusTalker enabled is released once the last line is done.
		setVCamera(Vector2.zero,false);
		speakerAnimator.MakeCurrentSpeakerStopTalking();
		solveFinishState();
	}

	/// <summary>
	/// Resetting curLine makes isDialogActive false before the manager is told the dialog ended.
	/// </summary>
	private void solveFinishState(){
		if(parameters.blackbars){
			CommonUiMgr.instance.blackBars.setActivation(false);
		}
		curLine=-1;
		viewDialog.clean();
		CommonUiMgr.instance.silenceLock.unsub(this);
		dialor.onDialogFinished(this);
	}

	public bool isDialogActive(){
		return curLine>=0;
	}

	/// <summary>
	/// onFinished is not fired from solveFinishState; whoever handles the delay must call this.
	/// </summary>
	public void onDelayed(){
		onFinished?.Invoke();
	}

	/// <summary>
	/// Only references are dropped; parameters and onFinished stay set.
	/// </summary>
	public void clear(){
		speakerAnimator=null;
		dialor=null;
		viewDialog=null;
		seq=null;
	}
}

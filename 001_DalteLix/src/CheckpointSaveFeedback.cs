/*
 * Shows an animated save indicator pinned over a world transform. call stores a minimum display
 * time and, unless the indicator is already up, moves it to the target and starts run. run shows
 * the canvas, raises the animator's "visible" flag after half a second, and counts the time down
 * frame by frame. It then waits for SaveMgr.IsSaving to clear, lingers two seconds, lowers the
 * flag and hides one second later. Meanwhile Update keeps the animator's transform over the target
 * and hides the indicator once the target is null.
 */
using Cysharp.Threading.Tasks;
using fwp.halpers;
using UnityEngine;

public class CheckpointSaveFeedback : TinyObjectUiCanvas {
  [SerializeField] Animator controller;
  Transform positionToFollow;
  Transform uiParent;
  float _localTime;

  protected override void uiCreate(){
    base.uiCreate();
    // The animator's transform is the one moved on screen.
    uiParent = controller.transform;
  }

  public void call(Transform uiPosition, float minTime = .33f){
    _localTime = minTime;
    // While already visible, only _localTime is reset, which lengthens a countdown still in
    // progress; the new position is ignored.
    if (isVisible()){
      return;
    }
    updateGizmoPosition(uiPosition);
    run();
  }

  async void run(){
    show();
    await UniTask.WaitForSeconds(.5f);
    controller.SetBool("visible",true);
    while (_localTime>0f){
      _localTime -= Time.deltaTime;
      await UniTask.DelayFrame(1);
    }
    // The minimum time and the save both have to finish: a 0.33 s minimum during a 2 s save keeps
    // the indicator up until the save ends.
    await UniTask.WaitUntil(()=>!SaveMgr.IsSaving);
    await UniTask.WaitForSeconds(2f);
    controller.SetBool("visible",false);
    await UniTask.WaitForSeconds(1f);
    hide();
  }



  public void updateGizmoPosition(Transform target){
    if (target != null){
      positionToFollow = target;
      updateActiveGizmoPosition();
    }
  }
  public void HideInteractionUI() => HideInteractionUI(null);
  public void HideInteractionUI(InteractableInput interactCtx){
    positionToFollow = null;
    hide();
  }

  private void Update(){
    // With no target the indicator is hidden every frame, so a call with a null transform shows
    // nothing for long.
    if (positionToFollow == null){
      this.HideInteractionUI();
      return;
    }
    updateActiveGizmoPosition();
  }

  void updateActiveGizmoPosition(){
    Vector3 gizmoPosition = HalperUi.WorldToUISpace(
        CommonUiMgr.instance.canvasUi,
        positionToFollow.position,
        TiniesCameraMgr.eye.uCamera
    );
    uiParent.position = gizmoPosition;
  }
}

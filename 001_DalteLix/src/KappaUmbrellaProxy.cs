/*
 * Drives a character's umbrella visuals and sounds: opening, closing, the wind-too-strong pose,
 * and scrubbing an aiming clip by angle. There are two sets of animators and rig objects, and
 * state picks index 0 or 1 so every animator call goes to the active set. Close shows the rig
 * umbrella only after a delay, and Open cancels that pending delay through the shared token
 * source. Each frame, updateKappa eases the clip toward the angle from SetAngle and plays a whoosh
 * when the angle changes quickly.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using FMODUnity;
using static FmodWrapper;


public class KappaUmbrellaProxy : KappaProxy, IShutterBlocker {

    [SerializeField] private Animator[] umbrellaAnimators;
    private readonly int BOOL_UMBRELLING = Animator.StringToHash("umbrelling");
    private readonly int BOOL_WINDTOOSTRONG = Animator.StringToHash("windTooStrong");
    [SerializeField] private GameObject[] umbrellasInTinyRig;
    [SerializeField] private GameObject[] umbrellasInTinyBackPoseRig;
    [SerializeField, Tooltip("milliseconds")] private int umbrellaActivationCloseDelay = 150;
    private KappaVisualInfo visualInfo;
    private Transform umbrellaTop;
    private float clipProgress;
    private CancellationTokenSource cts;
    private const string STATE_UMBRELLING = "Umbrelling";
    private KappaEmitterBridge kappaEmitterBridge;
    private StudioEventEmitter eventEmitterOpen;
    private StudioEventEmitter eventEmitterClose;
    private StudioEventEmitter eventEmitterWhoosh;
    
    private float previousValue;
    private float currentVelocity;
    public float velocityThreshold = 1f; // Umbraille velocity threshold

    /// <summary>
    /// Index into the animator and rig arrays. It starts at 0 and becomes 1 after UnlockV2.
    /// </summary>
    private int state = 0;

    public override void Init(BrainBase brain) {
        base.Init(brain);
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        // The umbrella top is the first grandchild of the active animator's transform. It is
        // looked up again whenever the active set changes.
        umbrellaTop = GetUmbrellaAnimator().transform.GetChild(0).GetChild(0);
        kappaEmitterBridge = brain.GetCapacityOfType<KappaEmitterBridge>();
        // Emitters are matched by part of their name once here and reused for every play.
        eventEmitterOpen = kappaEmitterBridge.getEmitterContains("umbrella_open");
        eventEmitterClose = kappaEmitterBridge.getEmitterContains("umbrella_close");
        eventEmitterWhoosh = kappaEmitterBridge.getEmitterContains("umbrella_whoosh");
    }

    public void UnlockV2() {
        // After the switch, further calls do nothing.
        if (state == 1) return;
        state = 1; 

        umbrellaAnimators[0].gameObject.SetActive(false);
        umbrellaAnimators[1].gameObject.SetActive(true);

        umbrellasInTinyRig[0].SetActive(false);
        umbrellasInTinyRig[1].SetActive(true);

        umbrellasInTinyBackPoseRig[0].SetActive(false);
        umbrellasInTinyBackPoseRig[1].SetActive(true);

        umbrellaTop = GetUmbrellaAnimator().transform.GetChild(0).GetChild(0);
        
    }

    public void Open() {
        // Cancels any pending close delay so the rig umbrella is not shown while the umbrella is
        // open.
        cts?.Cancel();
        cts?.Dispose();
        cts = null;
        
        Array.ForEach(umbrellasInTinyRig, (umbrella) => umbrella.SetActive( false ));

        FlipUmbrella(false);

        GetUmbrellaAnimator().SetBool(BOOL_UMBRELLING, true);
        StudioEventEmitter emitter = eventEmitterOpen;
        Wrapper.playEmitterSFX(emitter, "");
    }

    public void Close() {
        // Mirrors the umbrella when the facing direction is −1 and unmirrors it otherwise.
        FlipUmbrella(visualInfo.GetFacingDirection() == -1);
        
        GetUmbrellaAnimator().SetBool(BOOL_UMBRELLING, false);
        StudioEventEmitter emitter = eventEmitterClose;
        Wrapper.playEmitterSFX(emitter, "");

        WaitForEndOfAnimation().Forget();
    }

    public void BlewInsideOut() {
        GetUmbrellaAnimator().SetBool(BOOL_WINDTOOSTRONG, true);

    }

    public void GoBackToNormal() {
        GetUmbrellaAnimator().SetBool(BOOL_WINDTOOSTRONG, false);
    }

    private async UniTaskVoid WaitForEndOfAnimation() {
        cts = new CancellationTokenSource();
        // A cancelled delay throws and ends the task here, so the rig umbrella below is shown only
        // if no Open arrived within the delay.
        await UniTask.Delay(umbrellaActivationCloseDelay, false, PlayerLoopTiming.Update, cts.Token);

        // Reads state when the delay ends, so it shows the rig umbrella of whichever set is active
        // then.
        umbrellasInTinyRig[state].SetActive( true );
        cts = null;
    }

    private void FlipUmbrella(bool value) {
        // Abs keeps the magnitude, so the flip is set rather than toggled and repeated calls with
        // the same value give the same scale.
        var x = Mathf.Abs(GetUmbrellaAnimator().transform.localScale.x);
        GetUmbrellaAnimator().transform.localScale = new Vector3(value ? -x : x, GetUmbrellaAnimator().transform.localScale.y, GetUmbrellaAnimator().transform.localScale.z);
    }

    public void SetAngle(float angle) {
        // Maps 90° to 0, 0° to 0.5 and −90° to 1, and clamps angles outside that range to the
        // ends.
        clipProgress = Mathf.InverseLerp(90, -90, angle);
    }


    public override void updateKappa(float dt) {
        base.updateKappa(dt);
        HandleUmbrellaRotation(dt);
        HandleUmbrellaSound();
    }

    private void HandleUmbrellaRotation(float dt) {
        // Moves the clip's normalized time toward clipProgress by at most 5 per second, for
        // example 0.1 per frame at dt = 0.02.
        SetRotationProgress(new ProgressSetter(info => Mathf.MoveTowards(info.normalizedTime, clipProgress, dt * 5)));
    }

    private void HandleUmbrellaSound() {   
        // The change is measured per frame, not per second, so the same swing gives a larger value
        // at lower frame rates.
        currentVelocity = clipProgress - previousValue;
        if (Mathf.Abs(currentVelocity) > velocityThreshold) {
            StudioEventEmitter emitter = eventEmitterWhoosh;
            Wrapper.playEmitterSFX(emitter, "");
        }
        previousValue = clipProgress;
    }

    private void SetRotationProgress(ProgressSetter setter) {
        if (!GetUmbrellaAnimator().GetBool(BOOL_UMBRELLING)) return;

        var info = GetUmbrellaAnimator().GetCurrentAnimatorStateInfo(0);
        // Scrubbing happens only while the open flag is set and layer 0 is in the Umbrelling
        // state, so other states play normally.
        if (!info.IsName(STATE_UMBRELLING)) return;

        // Replays the current state at the computed normalized time, which sets the pose directly.
        GetUmbrellaAnimator().Play(info.fullPathHash, 0, setter.setProgress(info));
    }

    public Vector2 getTopPosition() {
        return umbrellaTop.position;
    }

    #region Shutter Blocker

    bool IShutterBlocker.isInOpenPosition() {
        // The shutter counts as open only while the umbrella is closed.
        return !GetUmbrellaAnimator().GetBool(BOOL_UMBRELLING);
    }

    public bool isUmbrellaOpen() {
        return GetUmbrellaAnimator().GetBool(BOOL_UMBRELLING);
    }

    #endregion

    readonly struct ProgressSetter {
        public Func<AnimatorStateInfo, float> setProgress { get; }
        public ProgressSetter(Func<AnimatorStateInfo, float> setProgress) {
            this.setProgress = setProgress;
        }
    }

    private Animator GetUmbrellaAnimator() {
        return umbrellaAnimators[state];
    }

}

/*
 * Keeps the local camera proxy in step with an animator's base layer. On materialize, and whenever
 * Update sees the state's short name hash change, the camera matching that hash is activated. The
 * hash is then stored as the current state.
 */
using UnityEngine;

public class KappaVCamAutoSwitcher : KappaBase
{
    [SerializeField] Animator cameraStateAnimator;

    int currentState;
    KappaLocalCameraProxy cameraProxy;
    
    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        cameraProxy = brain.GetConcreteCapacityOfType<KappaLocalCameraProxy>();
    }

    public override void materialize()
    {
        base.materialize();
        
        var initialCamera = cameraStateAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        // Syncing at materialize makes the camera match the animator at once and records the
        // state, so Update does not fire again for it.
        OnCameraStateChanged(0, initialCamera);
    }

    void Update()
    {
        var currentCamera = cameraStateAnimator.GetCurrentAnimatorStateInfo(0);
        if (currentState != currentCamera.shortNameHash)
        {
            OnCameraStateChanged(currentState, currentCamera.shortNameHash);
        }
    }

    void OnCameraStateChanged(int previousState, int newState)
    {
        cameraProxy?.SetCameraActiveByNameHash(newState);
        currentState = newState;
    }
}

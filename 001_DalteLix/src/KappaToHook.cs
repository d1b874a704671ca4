/*
 * Aims a grapple at the hookable chosen by the base class's finder and fires it. Finding a target
 * positions the feedback and turns the feedback and aiming animation on, unless the brain is
 * frozen. Losing the target turns both off. Unfreezing restores them if a target is still found.
 * Successful work requests and ShootAt play the shoot trigger. ShootAt also throws the grapple
 * and, on arrival, plays a hit sound and runs an optional callback. Dematerializing retrieves the
 * grapple.
 */
using System;
using UnityEngine;
using VisualInfo = KappaVisualInfo;

public class KappaToHook : KappaToWork, IKappaToAim
{
    /// <summary>
    /// These properties implement IKappaToAim for the AimingAnimation built from this object in
    /// Init; reference is the grapple's pivot.
    /// </summary>
    public Transform reference { get; private set; }
    public Transform brainTransform { get; private set; }
    public Transform target => findable?.transform;
    public WrapperAppearance animator => Appearance;
    public string aimingBool => _aimingBool;
    public string aimingLayerName => _aimingLayerName;
    public string aimingStateName => _aimingStateName;

    private string _aimingBool = "override_aiming";
    private string _aimingLayerName = "Overrides";
    private string _aimingStateName = "TINY_Override_Aiming";

    
    private KappaVisualInfo visualInfo;
    private KappaGrappleProxy grapple;
    private KappaEmitterBridge emitter;
    
    private TargetFeedback targetFeedback;
    private AimingAnimation aimingAnimation;
    
    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        grapple = brain.GetConcreteCapacityOfType<KappaGrappleProxy>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
        targetFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<TargetFeedback>();
        brainTransform = brain.transform;
        
        reference = grapple.pivot;
        // Built last, after reference and brainTransform are assigned, because it receives this
        // object.
        aimingAnimation = new AimingAnimation(this);
    }

    protected override KappaFinder GetFinder()
    {
        return brain.GetConcreteCapacityOfType<KappaHookablesFinder>();
    }

    public OisterHookable GetTargetedHookable()
    {
        return findable as OisterHookable;
    }

    protected override void onFreeze(bool freezed)
    {
        base.onFreeze(freezed);
        
        if(!freezed && HasFoundSomething())
        {
            targetFeedback.On();
            aimingAnimation.SetAimActive(true);
        }
    }

    protected override void OnFound(IFindable findable)
    {
        base.OnFound(findable);
        
        // The feedback is positioned even while frozen, so onFreeze can show it in the right place
        // later.
        targetFeedback.SetPosition(findable.transform.position);
        
        if(!isFreezed())
        {
            targetFeedback.On();
            aimingAnimation.SetAimActive(true);
        }
    }

    protected override void OnUnfound(IFindable findable)
    {
        base.OnUnfound(findable);
        
        targetFeedback.Off();
        aimingAnimation.SetAimActive(false);
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        aimingAnimation.Update(dt);
    }

    public override bool GetToWork()
    {
        // The shoot animation plays only when the base work attempt reports success.
        bool tryToWork = base.GetToWork();
        
        if(tryToWork)
        {
            PlayShootAnimationAndSound();
        }

        return tryToWork;
    }

    public void ShootAt(Transform target)
    {
        ShootAt(target, null);
    }

    public void ShootAt(Transform target, Action uponReaching)
    {
        PlayShootAnimationAndSound();

        grapple.ThrowOn(target, () =>
        {
            // The sound and the callback run when the grapple reaches its target, not when it is
            // thrown.
            emitter?.playLocalSfx("grappleHit");
            uponReaching?.Invoke();
        });
    }

    private void PlayShootAnimationAndSound()
    {
        Appearance?.SetTrigger("grapplerShoot");
    }

    public override void dematerialize()
    {
        base.dematerialize();
        Retrieve();
    }
    
    [ContextMenu("retrieve")]
    public void Retrieve()
    {
        grapple.Retrieve();
    }

    public int GetFacingDirection()
    {
        return visualInfo.GetFacingDirection();
    }
}

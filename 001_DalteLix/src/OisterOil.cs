/*
 * Oil patch that sets inertia and a speed overclock on any brain with motion modifiers, then eases
 * both back to normal once the brain has left every patch. A static per-brain count shared by all
 * patches keeps the effect while the brain is still in another patch. A static event lets entering
 * any patch stop a pending reset coroutine held by another patch. The reset waits until the brain
 * is grounded, in fluid, under a deployed umbrella or on a ladder, then fades over
 * 1/resetSpeedAfterExit seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OisterOil : OisterActor<BrainBase>
{
    [Range(0,1)] public float inertia = .5f;
    
    [Min(1)] public float maxSpeedFactor = 1f;
    
    public float resetDurationAfterExit = 1f;

    [Eval(nameof(resetDurationAfterExit), "1/{}")]
    public float resetSpeedAfterExit = 1f;

    private Dictionary<BrainBase, IEnumerator> brainsResetting = new Dictionary<BrainBase, IEnumerator>();

    private static Dictionary<BrainBase, int> activeOils = new Dictionary<BrainBase, int>();

    [SerializeField]
    private FMODEmittersBridge fMODEmittersBridge;

    private static event System.Action<BrainBase> brainEnteredAnyOil;
    
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Subscribing on materialize and unsubscribing on dematerialize keeps only live patches
        // listening.
        brainEnteredAnyOil += OnBrainEnteredAnyOil;
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        brainsResetting.Clear();
        brainEnteredAnyOil -= OnBrainEnteredAnyOil;
    }

    private void OnBrainEnteredAnyOil(BrainBase brain)
    {
        // Every live patch receives this, including the one just entered, so a reset started by
        // the patch the brain left is stopped.
        CancelResetCoroutineFor(brain);
        fMODEmittersBridge?.playLocalSfx("oil_entered");
    }

    private void CancelResetCoroutineFor(BrainBase brain)
    {
        if (brainsResetting.TryGetValue(brain, out IEnumerator routine))
        {
            StopCoroutine(routine);
            brainsResetting.Remove(brain);
        }
    }

    protected override bool CanActOn (BrainBase brain)
    {
        return brain.HasCapacityOfType<KappaMotionModifiersProxy>();
    }

    protected override void OnTargetAdded (BrainBase brain)
    {
        base.OnTargetAdded(brain);
        // Entering two patches gives a count of 2; leaving one drops it to 1 and starts no reset.
        if (!activeOils.ContainsKey(brain))
        {
            activeOils.Add(brain, 1);
        }
        else
        {
            activeOils[brain]++;
        }

        brainEnteredAnyOil?.Invoke(brain);

        // Actualization Music When Player going on the Oil    
        if (brain.isSelected())
        {
            FmodWrapper.Wrapper.is_sliding.setValue(1);
        }

        var modifiers = brain.GetConcreteCapacityOfType<KappaMotionModifiersProxy>();
        modifiers.Inertia = inertia;
        modifiers.MotionOverclock = maxSpeedFactor;
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);

        // Resetting Music out of the oil
        if(brain.isSelected()) FmodWrapper.Wrapper.is_sliding.setValue(0);

        activeOils[brain]--;
        if (activeOils[brain] == 0)
        {
            // The coroutine is stored by brain so that a later entry into any patch can stop it.
            var resetCorout = SlowlyDecreaseInertiaAndOverclockOf(brain);
            brainsResetting.Add(brain, resetCorout);
            StartCoroutine(resetCorout);
        }
    }
    
    private IEnumerator SlowlyDecreaseInertiaAndOverclockOf(BrainBase brain)
    {
        while (!TimeToDecreaseInertiaAndOverclokOf(brain)) yield return null;

        var modifiers = brain.GetConcreteCapacityOfType<KappaMotionModifiersProxy>();
        float progress = 0;

        while (progress < 1)
        {
            progress = Mathf.MoveTowards(progress, 1f, resetSpeedAfterExit * Time.deltaTime);
            // With inertia 0.5 and maxSpeedFactor 2, halfway through the fade the brain has
            // inertia 0.25 and overclock 1.5.
            modifiers.Inertia = Mathf.Lerp(inertia, 0, progress);
            modifiers.MotionOverclock = Mathf.Lerp(maxSpeedFactor, 1, progress);
            yield return null;
        }

        brainsResetting.Remove(brain);
    }

    private bool TimeToDecreaseInertiaAndOverclokOf(BrainBase brain)
    {
        return brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsGrounded() ||
            (brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>()?.IsInFluid() ?? false) ||
            (brain.GetCapacityOfType<KappaToUseUmbrella>()?.UmbrellaIsDeployed() ?? false) ||
            (brain.GetConcreteCapacityOfType<KappaToClimb>()?.HasGrabbedLadder() ?? false);
    }

    protected override void ActOn (BrainBase brain)
    {
    }
}

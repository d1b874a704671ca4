/*
 * Drives a head-aiming animation toward a target transform. The IKappaToAim members give the
 * pivot, the brain transform, the target, the appearance and the animator layer and state names to
 * the AimingAnimation that Init builds around this instance. LookAt and StopLooking set the target
 * and switch aiming on or off. Freezing turns aiming off, and unfreezing turns it back on only if
 * a target is still set. updateKappa advances the animation unless the appearance's
 * "override_aiming" bool is true.
 */
using UnityEngine;

public class KappaToLookAt : KappaAction, IKappaToAim
{
    private KappaVisualInfo visualInfo;
    private AimingAnimation aimingAnimation;

    public Transform reference { get; private set; }
    public Transform brainTransform { get; private set; }
    public Transform target { get; private set; }
    public WrapperAppearance animator => Appearance;
    public string aimingBool { get => _aimingBool; }
    public string aimingLayerName { get => _aimingLayerName; }
    public string aimingStateName { get => _aimingStateName; }

    private string _aimingBool = "override_looking";
    private string _aimingLayerName = "Overrides";
    private string _aimingStateName = "TINY_Override_Looking";

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        reference = visualInfo.headPivot;
        brainTransform = brain.transform;

        aimingAnimation = new AimingAnimation(this);
    }

    protected override void onFreeze(bool freezed)
    {
        base.onFreeze(freezed);
        // The null check covers a freeze that comes before Init has created aimingAnimation.
        aimingAnimation?.SetAimActive(!freezed && target != null);
    }

    public void LookAt(Transform target)
    {
        this.target = target;
        // While frozen only the target is stored; onFreeze(false) turns aiming on later.
        if (!isFreezed())
        {
            aimingAnimation.SetAimActive(true);
        }
    }

    public void StopLooking()
    {
        target = null;
        aimingAnimation.SetAimActive(false);
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        if (!Appearance.GetBool("override_aiming"))
        {
            aimingAnimation.Update(dt);
        }
    }

    public int GetFacingDirection()
    {
        return visualInfo.GetFacingDirection();
    }
}

/*
 * Holds a body on a target transform. SnapTo zeroes velocity, turns gravity off, sets the flying
 * appearance and starts a 0.2 s position animation toward the target. While that animation runs,
 * only the rotation follows the target. Once it is done, the position follows too on each fixed
 * step, either copied exactly or lerped per axis. Unsnap restores gravity, a zero rotation and
 * pivot, and sorting order 0, and stops any position lerp.
 */
using UnityEngine;

public class KappaToSnap : KappaAction
{
    const int STATE_GOING_TO_TARGET = 0;
    const int STATE_AT_TARGET = 1;
    const float animationDuration = 0.2f;

    KappaVisualInfo visualInfo;
    KappaRigidbody2DProxy rigidBody;
    KappaAnimationProxy posAnimation;
    KappaTransformProxy brainTransform;
    Transform target;
    float lerpXStrength;
    float lerpYStrength;

    override public void Init(BrainBase brain) {
        base.Init(brain);
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        posAnimation = brain.GetConcreteCapacityOfType<KappaAnimationProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
    }

    // ---

    public void SnapTo(Transform target) {
        // -9999 means "keep the current sorting order". An int literal as the second argument
        // picks the sortingOrder overload, while a float picks the lerp one.
        SnapTo(target,-9999);
    }
    public void SnapTo(Transform target, int sortingOrder) {
        SnapTo(target, sortingOrder, 0);
     }
    public void SnapTo(Transform target, float lerpStrength) {
        SnapTo(target,-9999, lerpStrength);
    }
    public void SnapTo(Transform target, int sortingOrder, float lerpStrength) {
        SnapTo(target, sortingOrder, lerpStrength, lerpStrength);
    }
    public void SnapTo(Transform target, float lerpXStrength, float lerpYStrength) {
        SnapTo(target,-9999,lerpXStrength, lerpYStrength);
    }
    public void SnapTo(Transform target, int sortingOrder, float lerpXStrength, float lerpYStrength) {
        rigidBody.SetVelocity(Vector2.zero);
        rigidBody.SetGravityActive(false);
        brainTransform.SetRotationRelativePivot(visualInfo.center);
        Appearance.SetBool("flying", true);
        if (sortingOrder != -9999)
        {
            Appearance.SetSortingOrder(sortingOrder);
        }
        // The target must be stored before SetState, because SetState builds the animation from
        // it.
        this.target = target;
        this.lerpXStrength = lerpXStrength;
        this.lerpYStrength = lerpYStrength;
        SetState(STATE_GOING_TO_TARGET);
    }

    // ---

    public void Unsnap() {
        brainTransform.SetRotation(0.0f, true);
        brainTransform.SetRotationRelativePivot(Vector2.zero);
        brainTransform.StopPositionLerp();
        rigidBody.SetGravityActive(true);
        Appearance.SetBool("flying", false);
        Appearance.SetSortingOrder(0);
    }

    // ---

    int state = STATE_GOING_TO_TARGET;
    /// <summary>
    /// Only entering STATE_GOING_TO_TARGET starts an animation; STATE_AT_TARGET just records the
    /// state.
    /// </summary>
    public void SetState(int state) {
        if(state == STATE_GOING_TO_TARGET)
        {
            posAnimation.AnimatePosition(new PositionAnimationParameters(target, animationDuration));
        }
        this.state = state;
    }

    override public void updateFixedKappa(float fdt) {
        base.updateFixedKappa(fdt);
        switch (state)
        {
            case STATE_GOING_TO_TARGET:
                HandleRotation();
                if (posAnimation.Done())
                {
                    SetState(STATE_AT_TARGET);
                }
                break;
            case STATE_AT_TARGET:
                HandlePosition();
                HandleRotation();
                break;
        }
    }

    void HandlePosition() {
        // Both strengths at zero copies the position outright on every step. Otherwise both
        // strengths go to SetPosition, even when one of them is zero.
        if (lerpXStrength == 0.0f && lerpYStrength == 0.0f)
        {
            brain.position = target.position;
        }
        else
        {
            brainTransform.SetPosition(target.position, lerpXStrength, lerpYStrength);
        }
    }

    void HandleRotation() {
        // The rotation follows the target's z angle in both states.
        brainTransform.SetRotation(target.eulerAngles.z, true);
    }
}

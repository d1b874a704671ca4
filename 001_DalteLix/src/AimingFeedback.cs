/*
 * Drives an aiming indicator. SetDirection mirrors the container horizontally when the aim points
 * left. It then places the arrow on a circle of the configured radius and tilts it toward the aim.
 * On and Off also toggle the target animator's visible flag.
 */
using UnityEngine;

public class AimingFeedback : OnOffFeedback
{
    readonly int VISIBLE = Animator.StringToHash("visible");
    [SerializeField] Transform container;
    [SerializeField] float radius;
    [SerializeField] Transform arrowContainer;
    [SerializeField] Transform arrow;
    [SerializeField] Animator targetAnimator;

    public void SetDirection(Vector2 direction)
    {
        XFlip(direction.x < 0);

        // we don't enjoy rotating
        direction.x *= Mathf.Sign(direction.x);

        // After the sign trick, x is never negative, so the arrow stays on the right half of the
        // mirrored container. For example, (-3, 4) becomes (3, 4), and at radius 1 it sits at
        // (0.6, 0.8).
        arrowContainer.localPosition = direction.normalized * radius;
        arrow.localEulerAngles = new Vector3(arrow.localEulerAngles.x, arrow.localEulerAngles.y, ComputeAngle(direction));
    }

    void XFlip(bool value)
    {
        var absScale = Mathf.Abs(container.localScale.x);
        container.localScale = new Vector3(value ? -absScale : absScale, container.localScale.y, container.localScale.z);
    }

    float ComputeAngle(Vector2 direction)
    {
        // Vector2.Angle is unsigned (0 to 180), so the sign of y picks up or down. Mathf.Sign(0)
        // is 1, so a flat aim gives a positive angle.
        return Vector2.Angle(Vector2.right, direction) * Mathf.Sign(direction.y);
    }

    public override void On()
    {
        base.On();
        targetAnimator.SetBool(VISIBLE, true);
    }

    public override void Off()
    {
        base.Off();
        targetAnimator.SetBool(VISIBLE, false);
    }
}

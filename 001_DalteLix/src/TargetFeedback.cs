/*
 * Shows or hides a target marker through an Animator bool, with the marker placed at world
 * positions.
 */
using UnityEngine;

public class TargetFeedback : OnOffFeedback
{
    [SerializeField] private Animator targetAnimator;
    [SerializeField] private Transform container;

    /// <summary>
    /// The parameter hash is computed once per instance instead of on every SetBool call.
    /// </summary>
    private readonly int VISIBLE = Animator.StringToHash("visible");

    protected override void build()
    {
        base.build();
        // Unparenting on build makes SetPosition place the marker in world space, independent of
        // the owner's movement.
        container.SetParent(null);
    }

    public void SetPosition(Vector2 position)
    {
        container.position = position;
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

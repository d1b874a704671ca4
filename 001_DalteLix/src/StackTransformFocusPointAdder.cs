/*
 * Keeps the transform reported by kappaToStack in the target group as a weighted focus point while
 * this virtual camera is live. OnAction adds the focus point and opts into per-frame updates.
 * optiUpdate compares the reported transform with the stored one each frame and swaps them on
 * change. OnCut fades the focus out and opts out. Nothing happens while kappaToStack.brain is
 * null.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class StackTransformFocusPointAdder : VirtualCameraEventReactor
{
    [Header("Focus Point Property")]
    [Min(0)]
    public float weight = 1f;
    [Min(0)]
    public float transitionDuration = 1f;

    public KappaToStack kappaToStack;
    public CinemachineTargetGroupProxy targetGroup;

    private Transform currentFocusPoint = null;

    protected override void OnAction()
    {
        // Checked first because IsBrain dereferences kappaToStack.brain.
        if (!KappaIsReady())
            return;
        
        // Dropping the stored point here means the switch issues no RemoveMember for it; OnCut has
        // normally cleared it already.
        currentFocusPoint = null;
        SwitchCurrentFocusPointWith(kappaToStack.GetTransform());
        optin_update();
    }

    protected override void OnCut()
    {
        // A null transform only fades out the current point; the && skips IsBrain, so brain is not
        // touched.
        SwitchCurrentFocusPointWith(null);
        optout_update();
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();

        if (KappaIsReady()
            && StackTransformHasChanged())
            SwitchCurrentFocusPointWith(kappaToStack.GetTransform());
    }

    private bool KappaIsReady() =>
        kappaToStack.brain is not null;

    private bool StackTransformHasChanged() =>
        currentFocusPoint != kappaToStack.GetTransform();

    /// <summary>
    /// The old focus fades out while the new one fades in. When the new transform is null or is the
    /// brain, currentFocusPoint is cleared since the old one was just removed.
    /// </summary>
    private void SwitchCurrentFocusPointWith(Transform transform)
    {
        if (currentFocusPoint is not null)
            targetGroup.RemoveMember(currentFocusPoint, transitionDuration).Forget();
        currentFocusPoint = null;

        if (transform is not null && !IsBrain(transform))
        {
            targetGroup.AddMember(transform, weight, transitionDuration).Forget();
            currentFocusPoint = transform;
        }
    }

    private bool IsBrain(Transform transform) =>
        transform == kappaToStack.brain.transform;
}

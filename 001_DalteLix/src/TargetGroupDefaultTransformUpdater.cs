/*
 * Makes the currently selected controllable object the main member of the sibling target-group
 * proxy. It subscribes to the selector's change event in setupInternal and unsubscribes on
 * destroy.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CinemachineTargetGroupProxy))]
public class TargetGroupDefaultTransformUpdater : TiniesObject
{
    private CinemachineTargetGroupProxy targetGroup;

    protected override void build()
    {
        base.build();
        targetGroup = GetComponent<CinemachineTargetGroupProxy>();
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        TinySelector.instance.onSelectionChanged += OnSelectionChanged;
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        // When no selector instance exists at teardown, unsubscribing is skipped.
        if (TinySelector.instance != null)
            TinySelector.instance.onSelectionChanged -= OnSelectionChanged;
    }

    /// <summary>
    /// Ignores selections that are not ISelectableControllable, so the previous main member stays.
    /// </summary>
    private void OnSelectionChanged(ISelectable newSelection)
    {
        if (newSelection is not ISelectableControllable)
            return;

        // The as-cast yields null for selections that are not MonoBehaviours, and
        // SetTargetGroupDefaultTransform then does nothing.
        Transform newDefaultTransform = (newSelection as MonoBehaviour)?.transform;
        SetTargetGroupDefaultTransform(newDefaultTransform);
    }

    private void SetTargetGroupDefaultTransform(Transform transform)
    {
        if (transform != null)
            targetGroup.SwitchMainMember(transform);
    }
}

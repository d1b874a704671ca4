/*
 * Tints a ColorGroup to show selection state: white when selected or when selection does not
 * apply, and a configurable grey when the kappa can be selected but is not. When validate finds no
 * group assigned, it looks one up under the parent brain.
 */
using UnityEngine;

public class SelectionColorFeedback : SelectionFeedback
{
    [SerializeField] private ColorGroup colorGroup;
    [SerializeField] private Color nonSelectedColor = Color.gray;

    protected override void validate(bool force = false)
    {
        base.validate(force);

        // The lookup includes inactive children and marks the object dirty so the found reference
        // is stored.
        if (colorGroup == null)
        {
            var brain = transform.GetComponentInParent<BrainBase>();

            if (brain != null)
            {
                colorGroup = brain.GetComponentInChildren<ColorGroup>(true);
                setDirty();
            }
        }
    }

    protected override void build()
    {
        base.build();
    }

    public override void On()
    {
        base.On();
        set(Color.white);
    }

    public override void Off()
    {
        base.Off();
        set(nonSelectedColor);
    }

    public override void OnBecameSelectable()
    {
        base.OnBecameSelectable();
        set(nonSelectedColor);
    }

    public override void OnBecameUnselectable()
    {
        // Unselectable kappas show white, the same as selected ones, so only the
        // selectable-but-idle state shows the grey tint.
        base.OnBecameUnselectable();
        set(Color.white);
    }

    private void set(Color col)
    {
        // Without a color group every state change is silently skipped.
        if (colorGroup == null) { return; }

        colorGroup.color = col;
    }
}

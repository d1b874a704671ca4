/*
 * Lays out condition elements one unit above the placement's top edge, putting one element in the
 * center slot and two in the left and right slots.
 */
using UnityEngine;

public class UiConditionSlots : TinyObjectUiWorld
{
    UiConditions parent;
    public UiConditionElements elements
    {
        get
        {
            // Found lazily from the parent UiConditions, inactive parents included, and then
            // cached.
            if (parent == null) { parent = GetComponentInParent<UiConditions>(true); }
            return parent.elements;
        }
    }
    public Transform left;
    public Transform center;
    public Transform right;

    [ContextMenu("realign")]
    public void reAlignSlots()
    {
        transform.position = (Vector3)elements.placement.getTopPosition();
        transform.position += Vector3.up * 1;
        // Moves the quantity and job elements to this object's position and shows them before the
        // slot layout.
        align(elements.quantity, this.transform);
        align(elements.job, this.transform);
    }
    [ContextMenu("sim conditions")]
    private void simConditions()
    {
    }

    public void align(System.Collections.Generic.List<TinyObjectUiWorld> items)
    {
        reAlignSlots();
        switch (items.Count)
        {
            case 1:
                align(items[0], center); break;
            case 2:
                align(items[0], left);
                align(items[1], right);
                break;
            case 0:
                break;
        }
        show();
    }
    private void align(TinyObjectUiWorld item, Transform target)
    {
        item.transform.position = target.position;
        item.show();
    }
}

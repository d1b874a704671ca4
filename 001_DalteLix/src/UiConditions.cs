/*
 * Shows the conditions of a placement at a given position. It hides the placement, quantity and
 * job elements, moves itself there, feeds each condition into those elements and lays them out
 * through the slots, then shows itself.
 */
using DalteLix.Factory;
using DalteLix.Tico;
using UnityEngine;

public class UiConditions : TinyObjectUi, IProduct
{
    public UiConditionElements elements;

    protected override bool hideOnStartup()
    {
        return true;
    }

    public void clear()
    {
        elements.placement.hide();
        elements.quantity.hide();
        elements.job.hide();
    }

    public void feeds(Ticond[] conds, Vector2 align)
    {
        clear();
        transform.position = align;
        foreach (var cond in conds) { feed(cond); }
        show();
    }
    public void feedSingle(Ticond cond, Vector2 align)
    {
        clear();
        transform.position = align;
        feed(cond);
        show();
    }

    private void feed(Ticond cond)
    {
        // Each call builds its own list and redoes the slot layout, so with several conditions the
        // layout from the last one remains.
        System.Collections.Generic.List<TinyObjectUiWorld> activeElems = new System.Collections.Generic.List<TinyObjectUiWorld>();

        var placement = cond as TicondPlacement;
        if (placement != null)
        {
            elements.job.feed(placement.job);
            elements.placement.feed(placement.bbox.bbWorld);
            // Only a positive quantity is laid out; the reference value is cast to int, which
            // drops any fraction.
            if (elements.quantity.feed((int)placement.quantity.reference))
            {
                activeElems.Add(elements.quantity);
            }
        }
        elements.slots.align(activeElems);
    }

    public void Initialize()
    {
    }

    public void Recycle()
    {
        hide();
    }
}

/*
 * Shows a circular list of content items in a fixed row of slot components, with the current item
 * in the middle slot. Init collects the slots under slotsRoot. SetContent builds itemIndices, a
 * rotation of all item indices; its first currentNumSlotsUsed entries are drawn into slots
 * centered on centerSlot. MoveNext, MovePrev, ResetCaroussel and MoveSlotToItemAtIndex rotate that
 * list and redraw, and currentItemIndex counts the net rotation modulo the item count. SetContent
 * refuses to run without slots, so Init comes first.
 */
using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIComponentCaroussel : UIComponentComposite
{
    public Transform slotsRoot;

    [SerializeField]
    private UIComponentCarousselItem[] slots;  // automated
    private int maxSlots;
    private int currentNumSlotsUsed;
    private int centerSlot;

    [SerializeField]
    private CarousselItemContent[] items;

    private int numItems;
    private int currentItemIndex = 0;  // tracks the middle item

    // Track item indices for each slot
    private List<int> itemIndices = new List<int>();

    public int CountToggled
    {
        get
        {
            int count = 0;
            foreach (var item in items)
            {
                if (item.selected)
                {
                    count++;
                }
            }

            return count;
        }
    }

    public override void Init()
    {
        // The true argument also collects inactive slots, so hidden slot objects count toward
        // maxSlots.
        slots = slotsRoot.gameObject.GetComponentsInChildren<UIComponentCarousselItem>(true);
        maxSlots = slots.Length;
        currentNumSlotsUsed = maxSlots;

        for (int i = 0; i < maxSlots; i++)
        {
            AddChild(slots[i]);
            slots[i].Deselect();
        }

        // An even count leaves no single middle slot; the error is logged but Init carries on.
        if (maxSlots % 2 != 1)
        {
            Debug.LogError($"maximum slot not an odd number : {maxSlots}", this);
        }

        centerSlot = maxSlots / 2;

        base.Init();
    }

    public override void SetMediator(IUIComponentMediator mediator)
    {
        base.SetMediator(mediator);
        foreach (var s in slots)
        {
            s.SetMediator(mediator);
        }
    }

    public void SetContent(CarousselItemContent[] content)
    {
        if (slots.Length == 0 || maxSlots <= 0)
        {
            Debug.LogError($"cant set content, not slots ? (wasn't init ?)", this);
            return;
        }

        items = content;
        numItems = items.Length;
        // Fewer items than slots shrinks the window: 3 items in 5 slots use 3 slots and leave the
        // outer two empty.
        currentNumSlotsUsed = Mathf.Min(maxSlots, numItems);
        itemIndices.Clear();

        // Starting half a window before item 0 puts item 0 in the middle: 7 items and 5 slots give
        // startOffset -2 and itemIndices 5,6,0,1,2,3,4; with 3 items it gives -1 and 2,0,1.
        int startOffset = -(currentNumSlotsUsed / 2);

        for (int i = 0; i < numItems; i++)
        {
            int itemIndex = (numItems + startOffset + i) % numItems;
            itemIndices.Add(itemIndex);
        }

        UpdateSlotsContent();
    }

    private void UpdateSlotsContent()
    {
        // Every slot is cleared first, so slots outside a shrunken window show the empty sprite.
        for (int i = 0; i < maxSlots; i++)
        {
            slots[i].SetContent(null);
        }

        int startOffset = -(currentNumSlotsUsed / 2);

        for (int i = 0; i < currentNumSlotsUsed; i++)
        {
            int itemIndex = itemIndices[i];
            // Slot positions are centered on centerSlot: with 5 slots and 3 used, slots 1, 2 and 3
            // receive itemIndices[0..2].
            int slotIndex = centerSlot + startOffset + i;
            slots[slotIndex].SetContent(items[itemIndex]);
        }
    }

    private void MoveTo(int relativeOffset)
    {
        if (relativeOffset > 0)
        {
            MoveNext(relativeOffset);
        }
        else
        {
            MovePrev(relativeOffset);
        }
    }

    public void ResetCaroussel()
    {
        // Steps backward one rotation at a time, redrawing after each step, until the net rotation
        // counter is back at 0; no notification is sent.
        while (currentItemIndex != 0)
        {
            // Without items the modulo below would divide by zero, so the loop stops here.
            if (numItems == 0)
            {
                return;
            }

            currentItemIndex = (currentItemIndex - 1 + itemIndices.Count) % itemIndices.Count;

            int lastElement = itemIndices[itemIndices.Count - 1];
            itemIndices.RemoveAt(itemIndices.Count - 1);
            itemIndices.Insert(0, lastElement);

            UpdateSlotsContent();
        }
    }

    public override void MoveNext(int relativeOffset = 1)
    {
        if (numItems == 0)
        {
            return;
        }

        // Moving the first index to the end shifts the window forward by one item: 5,6,0,1,2,3,4
        // becomes 6,0,1,2,3,4,5 and the middle item changes from 0 to 1.
        currentItemIndex = (currentItemIndex + 1 + itemIndices.Count) % itemIndices.Count;
        int first = itemIndices[0];
        itemIndices.RemoveAt(0);
        itemIndices.Add(first);
        UpdateSlotsContent();
        SendNotification("CHILD_SELECTION");
    }

    public override void MovePrev(int relativeOffset = -1)
    {
        if (numItems == 0)
        {
            return;
        }

        // Mirror of MoveNext: the last index moves to the front, so 5,6,0,1,2,3,4 becomes
        // 4,5,6,0,1,2,3 and the middle item changes from 0 to 6.
        currentItemIndex = (currentItemIndex - 1 + itemIndices.Count) % itemIndices.Count;
        int lastElement = itemIndices[itemIndices.Count - 1];
        itemIndices.RemoveAt(itemIndices.Count - 1);
        itemIndices.Insert(0, lastElement);

        UpdateSlotsContent();
        SendNotification("CHILD_SELECTION");
    }

    public void MoveSlotToItemAtIndex(int itemIndex)
    {
        // Example: with itemIndices 5,6,0,1,2,3,4 and 5 slots used, item 3 sits at position 5, so
        // steps is 3. Three forward rotations give 1,2,3,4,5,6,0, with item 3 in the middle.
        // Unlike MoveNext and MovePrev, no CHILD_SELECTION notification is sent.
        int targetPosition = itemIndices.IndexOf(itemIndex);

        // Distance from the item's list position to the middle of the used window. IndexOf returns
        // -1 for an absent item, which still yields a step count.
        int steps = targetPosition - currentNumSlotsUsed / 2;
        currentItemIndex = (currentItemIndex + steps + itemIndices.Count) % itemIndices.Count;

        // The rotation runs forward by the absolute distance for a positive distance and backward
        // for a negative one.
        int count = Mathf.Abs(steps);

        // Apply necessary movements
        for (int i = 0; i < count; i++)
        {
            if (steps > 0)
            {
                int first = itemIndices[0];
                itemIndices.RemoveAt(0);
                itemIndices.Add(first);
            }
            else
            {
                int lastElement = itemIndices[itemIndices.Count - 1];
                itemIndices.RemoveAt(itemIndices.Count - 1);
                itemIndices.Insert(0, lastElement);
            }
        }

        UpdateSlotsContent();
    }

    public int GetCurrentItemIndex()
    {
        if (itemIndices.Count == 0)
        {
            return -1;
        }

        // The current item is at the middle of the used window, not of the full list.
        int numSlotsPerSide = currentNumSlotsUsed / 2;
        return itemIndices[numSlotsPerSide];
    }

    public CarousselItemContent GetCurrentItem()
    {
        var id = GetCurrentItemIndex();
        return id >= 0 ? items[id] : null;
    }

    public bool IsEmpty()
    {
        return itemIndices.Count == 0;
    }

    public UIComponentCarousselItem GetCurentSlot()
    {
        return slots[centerSlot];
    }

    public CarousselItemContent[] getContents()
    {
        return items;
    }

    public override void Select()
    {
        Select(centerSlot);
    }
}

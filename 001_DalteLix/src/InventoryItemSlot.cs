/*
 * Inventory slot that adds to its quantity against an optional cap and reports what overflows. A
 * negative quantity marks an infinite slot: add and empty leave it untouched, and hasEnough always
 * passes. A maxAmount of -1 means no cap, so maxedOut stays false.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryItemSlot : InventoryItem
{
    [SerializeField]
    int maxAmount = -1;

    public InventoryItemSlot(TinyIdentity refIdentity)
    {
        identity.meta = refIdentity.meta;
        identity.sub = refIdentity.sub;
    }

    /// <summary>
    /// Example with maxAmount 3 and quantity 1: adding 4 gives 5, the slot clamps to 3 and returns
    /// 2. Taking away more than is held clamps to 0 and returns 0.
    /// </summary>
    public int add(int qty)
    {
        if (quantity < 0) return 0; // infinity forced

        quantity += qty;
        if(maxAmount != -1)
        {
            int rest = quantity;
            if (quantity > maxAmount)
            {
                quantity = maxAmount;

                // return the remainder amount
                // i had 1, i got 4 ; 4 - (5-1) = 1;
                return rest - maxAmount;
            }
        }

        if (quantity < 0) quantity = 0;
        return 0;
    }

    public void empty()
    {
        if (quantity < 0) return;
        quantity = 0;
    }

    public int getMaxAmount() => maxAmount;
    public bool hasAny()
    {
        return quantity > 0 || quantity < 0;
    }
    public bool hasEnough(int qtyToRemove)
    {
        if(quantity < 0)
        {
            return true;
        }

        return quantity >= qtyToRemove ? true : false;
    }
    public bool maxedOut()
    {
        if (maxAmount < 0)
        {
            return false;
        }

        return quantity >= maxAmount;
    }
    public void setInfinity()
    {
        quantity = -1;
    }

    public bool hasInfinity()
    {
        return quantity < 0;
    }
}

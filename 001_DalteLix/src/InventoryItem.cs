/*
 * Serializable stack of an identity and a quantity, read through getQuantity.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryItem
{
    public TinyIdentity identity;

    [SerializeField]
    protected int quantity;
    public int getQuantity() => quantity;
}

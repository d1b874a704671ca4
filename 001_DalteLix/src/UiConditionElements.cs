/*
 * Serializable bundle of four UI conditions: placement, quantity, job and slots.
 */
using System;

[Serializable]
public struct UiConditionElements
{
    public UiConditionPlacement placement;
    public UiConditionQuantity quantity;
    public UiConditionJob job;
    public UiConditionSlots slots;
}

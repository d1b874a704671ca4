/*
 * Stores how many wheel slots are available, starting at SLOT_MIN and restored to it by clear.
 */
using System;
using UnityEngine;

[Serializable]
public class FeatureWheelVestiaire
{
    public const int SLOT_MIN = 2;
    public const int SLOT_MAX = 5;

    [SerializeField] private int wheelSlot = SLOT_MIN; //2 is allowed

    public void clear()
    {
        this.wheelSlot = FeatureWheelVestiaire.SLOT_MIN;
    }

    public int getWheelSlotCount()
    {
        return wheelSlot;
    }

    public void setSlotCount(int newCount)
    {
        // Stored as given, with no clamping to the SLOT_MIN..SLOT_MAX range.
        this.wheelSlot = newCount;
    }
    public void addWheelSlot()
    {
        wheelSlot++;
        // Example: 4 becomes 5, reaches the limit, logs a warning and stays 5.
        if (wheelSlot >= SLOT_MAX)
        {
            Debug.LogWarning("new wheel slot count : " + wheelSlot + ", CANNOT be higher than " + SLOT_MAX + ", clamping to max");
            wheelSlot = FeatureWheelVestiaire.SLOT_MAX;
        }
    }
}

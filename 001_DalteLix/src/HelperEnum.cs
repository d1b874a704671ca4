using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// enum helper
/// </summary>
public class HelperEnum
{
    /// <summary>
    /// adds a state to a unlock library
    /// </summary>
    /// <typeparam name="TEnum">enum type</typeparam>
    /// <param name="current">old capacities</param>
    /// <param name="toAdd">new capacity to add</param>
    /// <returns>new capacities</returns>
    public static TEnum add<TEnum>(TEnum current, TEnum toAdd) where TEnum : Enum
    {
        // Convert.ToInt32 throws OverflowException for enum values outside the int range.
        int iCurrent = Convert.ToInt32(current);
        int iToAdd = Convert.ToInt32(toAdd);
        // Bitwise union. Example: 0b001 | 0b100 = 0b101.
        int iResult = iCurrent | iToAdd;

        var enumVals = (TEnum[])Enum.GetValues(typeof(TEnum));

        foreach (TEnum item in enumVals)
        {
            if (!current.HasFlag(item))
                toAdd.HasFlag(item);
        }
        return intToEnum<TEnum>(iResult);
    }

    /// <summary>
    ///  aomves a capacity from a capabilities library
    /// </summary>
    /// <typeparam name="TEnum">enum type</typeparam>
    /// <param name="current">old capacities</param>
    /// <param name="toRem">capacity to rem</param>
    /// <returns>new capacities</returns>
    static public TEnum rem<TEnum>(TEnum current, TEnum toRem) where TEnum : Enum
    {
        int iCurrent = Convert.ToInt32(current);
        int iToRem = Convert.ToInt32(toRem);
        // Clears only the bits of toRem. Example: 0b111 & ~0b010 = 0b101. Bits that are not set
        // stay unchanged.
        int iResult = iCurrent & ~iToRem;
        return intToEnum<TEnum>(iResult);
    }

    /// <summary>
    /// int to enum type converter
    /// </summary>
    /// <typeparam name="TEnum">enum type</typeparam>
    /// <param name="val"></param>
    /// <returns></returns>
    static public TEnum intToEnum<TEnum>(int val) where TEnum : Enum
    {
        // Any int is accepted, even combinations that match no named member.
        return ((TEnum)Enum.ToObject(typeof(TEnum), val));
    }

    /// <summary>
    /// check of 1 capacity is in a capabilities libary.
    /// yes - it's useless
    /// </summary>
    /// <typeparam name="TEnum">enum type</typeparam>
    /// <param name="current">library to check in</param>
    /// <param name="add">capacity to check</param>
    /// <returns></returns>
    static public bool isUnlock<TEnum>(TEnum current, TEnum add) where TEnum : Enum
    {
        // Returns true when add is zero, because HasFlag of an empty mask is always true.
        return current.HasFlag(add);
    }
}

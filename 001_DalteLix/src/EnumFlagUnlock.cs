/*
 * Stores a set of enum flags as one serialized bitmask and goes through int for each change.
 * unlock ORs bits in and, only while the application is playing, logs each newly set enum value
 * and fires onUnlocked once. forget clears bits without any event. Queries use Enum.HasFlag, and
 * helpers walk Enum.GetValues to test, unlock or sample every defined value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnumFlagUnlock<Flag>
    where Flag : Enum
{
    [SerializeField] protected Flag unlocked;

    /// <summary>
    /// Receives the full argument passed to unlock, not each new bit, and runs after the mask is
    /// already updated.
    /// </summary>
    public Action<Flag> onUnlocked;

    public EnumFlagUnlock()
    {
    }

    public virtual void reset()
    {
        unlocked = (Flag)Enum.ToObject(typeof(Flag), 0);
    }

    public static Flag intToEnum(int val) { return (Flag)Enum.ToObject(typeof(Flag), val); }

    public void setLock(Flag f, bool setUnlocked)
    {
        if (setUnlocked) unlock(f);
        else forget(f);
    }

    public bool isUnlockAll()
    {
        // Stops at the first defined value not fully set; the zero value always passes HasFlag.
        Flag[] possibleValues = (Flag[])Enum.GetValues(typeof(Flag));
        foreach (Flag f in possibleValues)
        {
            bool unlocked = this.isUnlock(f);
            if (!unlocked) return false;
        }
        return true;
    }
    public void unlockAll()
    {
        Flag[] possibleValues = (Flag[])Enum.GetValues(typeof(Flag));
        foreach (Flag f in possibleValues)
        {
            // Each call to unlock that adds bits raises its own onUnlocked.
            unlock(f);
        }
    }
    public void unlock(Flag f)
    {
        // Returns without firing onUnlocked when every bit of f is already set; a partly set f
        // goes on.
        if (isUnlock(f))
        {
            log("unlock : ALREADY at value : " + f);
            return;
        }

        Flag prev = unlocked;

        // Convert.ToInt32 throws OverflowException when the enum's underlying value falls outside
        // the int range.
        int ival = Convert.ToInt32(unlocked);
        int fval = Convert.ToInt32(f);
        int uval = ival | fval;
        unlocked = intToEnum(uval);

        if (Application.isPlaying)
        {
            bool hasGrown = false;

            Flag[] possibleValues = (Flag[])Enum.GetValues(typeof(Flag));
            foreach (Flag otherFlag in possibleValues)
            {
                // Example: prev holds A and f is A|B; only B passes, so one line is logged and
                // onUnlocked gets A|B.
                bool toUnlock = !prev.HasFlag(otherFlag) && f.HasFlag(otherFlag);
                if (toUnlock)
                {
                    hasGrown = true;
                    log("+UNLOCK  <b>" + otherFlag + "</b>");
                }
            }

            if (hasGrown) onUnlocked?.Invoke(f);
        }
    }

    public virtual void forget(Flag f)
    {
        int ival = Convert.ToInt32(unlocked);
        int fval = Convert.ToInt32(f);
        // AND with the complement clears only f's bits: 0b111 forget 0b010 leaves 0b101.
        int uval = ival & ~fval;
        unlocked = (Flag)Enum.ToObject(typeof(Flag), uval);
    }

    public Flag getRandomUnlocked()
    {
        Array values = Enum.GetValues(typeof(Flag));

        List<Flag> pool = new List<Flag>();
        foreach (Flag flag in values)
        {
            pool.Add(flag);
        }

        for (int i = 0; i < pool.Count; i++)
        {
            bool unlocked = this.isUnlock(pool[i]);
            if (!unlocked)
            {
                pool.RemoveAt(i);
                // Stepping i back after RemoveAt re-reads the element that shifted into the freed
                // index.
                i--;
            }
        }

        // Random.Range with int bounds excludes the upper bound, so any pool index can be picked;
        // an empty pool yields value 0.
        if (pool.Count > 0) return pool[UnityEngine.Random.Range(0, pool.Count)];
        else return intToEnum(0);
    }

    public bool isUnlock(Flag f)
    {
        return unlocked.HasFlag(f);
    }

    public Flag getUnlocked() { return unlocked; }

    public virtual string stringify()
    {
        return typeof(Flag) + " unlocked?" + unlocked;
    }

    public void log(string msg)
    {
        msg = typeof(Flag) + "   " + msg;
    }
}

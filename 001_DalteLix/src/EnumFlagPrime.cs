/*
 * Keeps a second bitmask, primed, beside the inherited unlocked mask, so flags can be marked first
 * and unlocked later in one pass. prime ORs bits into primed. unlockPrimed passes each primed
 * value to unlock, and hasSomethingToDo compares the two masks as integers.
 */
using System;

[Serializable]
public class EnumFlagPrime<Flag> : EnumFlagUnlock<Flag>
    where Flag : Enum
{
    [UnityEngine.SerializeField] Flag primed;

    public override void reset()
    {
        base.reset();
        // Value 0 clears every primed bit, so a reset clears both masks.
        primed = (Flag)Enum.ToObject(typeof(Flag), 0);
    }

    public void prime(Flag f)
    {
        if (isPrime(f))
        {
            log("already primed " + f);
            return;
        }

        int pval = Convert.ToInt32(primed);
        int val = Convert.ToInt32(f);
        // OR keeps earlier bits: primed 0b01 plus f 0b10 gives 0b11.
        int uval = pval | val;

        primed = (Flag)Enum.ToObject(typeof(Flag), uval);
        log("   PRIME  <b>" + f+ "</b>");
    }

    public bool isPrime(Flag f)
    {
        return primed.HasFlag(f);
    }

    public bool unlockPrimed()
    {
        log("unlocking all primed");
        bool hasUnlocked = false;

        Flag[] flags = (Flag[])Enum.GetValues(typeof(Flag));
        for (int i = 1; i < flags.Length; i++) // start at 1 to ignore none
        {
            Flag f = flags[i];
            if (!isPrime(f)) continue;

            unlock(f);
            hasUnlocked = true;
        }

        return hasUnlocked;
    }

    public bool hasSomethingToDo()
    {
        // True whenever the masks differ in any bit, including unlocked bits that were never
        // primed.
        bool fullI = Convert.ToInt32(primed) == Convert.ToInt32(unlocked);
        return !fullI;
    }

    public override string stringify()
    {
        return base.stringify() + " <-> primed?" + primed;
    }

}

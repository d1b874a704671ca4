/*
 * Static registry mapping each pile to a list of lockers; a pile is locked while any of its
 * lockers reports isLockingPile. sub always puts a locker in Global as well as in its own pile.
 * Every subscription, successful unsubscription and ui_event notifies every iPileReactor found in
 * the TinyFacebook group through reactLocking. Reactors then query isPileLocked.
 */
using System.Collections.Generic;
using UnityEngine;
using fwp.industries.facebook;

[System.Obsolete]
public static class UiPile
{
    private static Dictionary<ePile, List<iPile>> piles = new Dictionary<ePile, List<iPile>>();

    public enum ePile
    {
        None,
        Global,
        Overlays,
    }

    #region facebook: pile lockers
    public interface iPile : iTiniesFacebook
    {
        bool isLockingPile();
    }

    /// <summary>
    /// always subscribes to Global, and to the given pile too when it is another one
    /// </summary>
    public static void sub(ePile pile, iPile locker)
    {
        // For a pile other than Global this subscribes twice, so reactors are notified twice.
        subToPile(locker, ePile.Global);

        if (pile != ePile.Global)
            subToPile(locker, pile);
    }

    private static void subToPile(iPile locker, ePile pile)
    {
        // Lists are created on first use; List.Add does not check for duplicates, so subscribing
        // the same locker twice stores it twice.
        if (!piles.ContainsKey(pile))
            piles.Add(pile, new List<iPile>());

        piles[pile].Add(locker);
        react();
    }

    #endregion

    private static void react()
    {
        var reactors = TinyFacebook.getGroup<iPileReactor>();
        if (reactors != null)
        {
            foreach (var trackee in reactors)
            {
                // Null entries in the reactor group are skipped.
                trackee?.reactLocking();
            }
        }
    }

    #region facebook: pile reactors
    [System.Obsolete]
    public interface iPileReactor : iTiniesFacebook
    {
        void reactLocking();
    }
    #endregion

    #region methods

    public static bool isPileLocked(ePile pile)
    {
        // None and piles nobody ever subscribed to always count as unlocked.
        if (pile == ePile.None) return false;
        if (!piles.ContainsKey(pile)) return false;

        foreach(iPile p in piles[pile])
        {
            if (p.isLockingPile()) return true;
        }

        return false;
    }

    public static void unsub (iPile locker)
    {
        bool flag = false;

        foreach (var pile in piles)
        {
            // Using |= rather than || makes every pile's list get processed; Remove drops one
            // occurrence per list, and flag turns true if any list held the locker.
            flag |= pile.Value.Remove(locker);
        }

        if (flag)
        {
            UiPile.react();
        }
        else
        {
            Debug.LogWarning("no change on pile unsub");
        }
    }

    public static void ui_event(string evt)
    {
        // Any UI event re-notifies all reactors; the event text plays no part in it.
        UiPile.react();
    }
    #endregion
}

/*
 * Lazily created singleton that keeps a list of string blockers. Each signature added by
 * startCinematic queues this manager on TinySelector as an absorbing selectable and subscribes it
 * to the UI silence lock. endCinematic removes a signature and undoes both only once the list is
 * empty. Duplicate signatures are ignored, so one end call removes a signature.
 */
using System.Collections.Generic;
using fwp.industries.facebook;
using UnityEngine;

public class CinematicMgr : ISelectableAbsorb, iTiniesFacebook, IFacebook
{
    const string blocker_inputs = "inputs";

    static CinematicMgr instance;
    public static CinematicMgr @get()
    {
        if (instance == null)
            instance = new CinematicMgr();
        return instance;
    }

    /// <summary>
    /// Entries that are null are removed during the scan, and i-- keeps the index on the next
    /// element. The result is true when any entry remains.
    /// </summary>
    public bool IsBlocking
    {
        get
        {
            bool blocking = false;
            for (int i=0; i<blockers.Count; i++)
            {
                if (blockers[i] == null)
                {
                    blockers.RemoveAt(i);
                    i--;
                    continue;
                }

                if (blockers[i] != null)
                    blocking = true;
            }
            return blocking;
        }
    }

    List<string> blockers = new List<string>();

    public CinematicMgr()
    {
    }

    public void cinematicBlockerInput(bool block)
    {
        if (block)
            startCinematic(blocker_inputs);
        else
            endCinematic(blocker_inputs);
    }

    public void startCinematic(string signature)
    {
        // A signature already present returns early, so queue and subscribe don't run for it
        // again.
        if (blockers.Contains(signature))
            return;

        blockers.Add(signature);
        TinySelector.instance.queueSelection(this);
        CommonUiMgr.instance.silenceLock.sub(this);
    }

    public void endCinematicBlockerInput() => endCinematic(blocker_inputs);
    public void endCinematic(string signature)
    {
        // With an empty list, nothing is removed or released.
        if (blockers.Count <= 0)
            return;

        blockers.Remove(signature);

        // Selection and the silence lock are released only when the last blocker goes.
        if (blockers.Count <= 0)
        {
            TinySelector.instance.unqueueSelection(this);
            CommonUiMgr.instance.silenceLock.unsub(this);
        }
    }

    /// <summary>
    /// Reports true to TinySelector, so while queued this manager absorbs selection.
    /// </summary>
    public bool isAbsorb() => true;
    public bool IsSelectable() => true;
    public void onSelected()
    {
    }
    public void onUnselected()
    {
    }
}

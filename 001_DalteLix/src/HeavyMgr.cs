/*
 * Times named operations with unscaled time. Begin appends an open entry, marked by time_end -1.
 * End closes the earliest open entry with that uid and logs its duration. stringify lists every
 * entry. Entries are never removed, so the list grows by one with each Begin.
 */
using System.Collections.Generic;
using UnityEngine;


public class HeavyMgr
{
    private static HeavyMgr _instance;
    public static HeavyMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HeavyMgr();
            }
            return _instance;
        }
    }

    public struct Couple
    {
        public string uid;
        public string context;
        public float time_start;
        public float time_end;
        public float duration
        {
            get
            {
                // An open entry reports the time elapsed so far; for example, started at 2.0 and
                // read at 5.5 gives 3.5.
                if (time_end >= 0) return time_end - time_start;
                return Time.unscaledTime - time_start;
            }
        }

        public override string ToString()
        {
            return $"({uid}){context} [{time_start}->{time_end}] {duration:F3}s";
        }
    }

    List<Couple> couples = new();

    public void Begin(string uid, string context)
    {
        couples.Add(new Couple()
        {
            uid = uid,
            context = context,
            time_start = Time.unscaledTime,
            time_end = -1
        });
    }

    public void End(string uid)
    {
        for (int i = 0; i < couples.Count; i++)
        {
            // Couple is a struct, so the edited copy must be written back into the list, or the
            // end time is lost.
            Couple c = couples[i];
            if (c.uid == uid && c.time_end < 0)
            {
                c.time_end = Time.unscaledTime;
                couples[i] = c;
                Debug.Log($"[HEAVY] {c.uid},{c.context} | <b>took {c.duration:F2}s</b>");
                return;
            }
        }
        Debug.LogWarning( "[HEAVY] End: no active entry for " + uid);
    }

    public string stringify()
    {
        string r = "[HEAVY]";
        foreach (Couple c in couples)
        {
            r += System.Environment.NewLine + c.ToString();
        }
        return r;
    }
}

/*
 * Saves map progress in three stages: areas queued from collected cairns, areas the cartographer
 * has discovered, and discovered areas the observatory has turned into hints. Each solve step
 * promotes the areas from the previous list that the next list lacks. It reveals them on the map
 * and marks the active save dirty only when something changed.
 */
using fwp.save;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GlobalCartographer : GlobalFeature {
    public override bool IsVerbose() {
        // Also logs when save verbosity or the map section is on.
        return base.IsVerbose() || Terbosity.Save || Terbosity.IsToggled(TerbositySection.map);
    }

    [SerializeField] List<string> cairns      = new List<string>();
    [SerializeField] List<string> discovered  = new List<string>();
    [SerializeField] List<string> hinted      = new List<string>();

    public static GlobalCartographer Instance => SaveDispatcher.Fetch<GlobalCartographer>();

    /// <summary>
    /// Copies, so callers cannot change the saved lists.
    /// </summary>
    public string[] Discovered => discovered.ToArray();
    public string[] Hinted     => hinted    .ToArray();

    public override void initMissingData() {
    }
    public override void reactDeserialization() {
        base.reactDeserialization();

        foreach (var area in discovered) {
            CartoSolveArea(area);
        }
    }
    public override void resetData() {
        cairns    .Clear();
        discovered.Clear();
        hinted    .Clear();
    }

    public bool hasSomethingForCarto() {
        // Compares counts only: 3 queued and 2 discovered gives true.
        return cairns.Count > 0 && !(cairns.Count == discovered.Count);
    }
    public bool hasSomethingForWatcher() {
        return discovered.Count > 0 && !(discovered.Count == hinted.Count);
    }

    /// <summary>
    /// Appends without a duplicate check; solving skips areas already discovered.
    /// </summary>
    public void CollectedCairnArea(string area) {
        cairns.Add(area);
    }
    public void CollectedCairn    (SignatureCairn cairn) {
        Encyclopedia.Instance.AddItem(cairn);
        foreach (var a in cairn.miomes) {
            CollectedCairnArea(a);
        }
    }

    /// <summary>
    /// With carto false the areas are only queued and obs is ignored. With carto true they skip the
    /// queue and are discovered, and also hinted if obs is set. No dirty flag is set here.
    /// </summary>
    public void injectCairn(SignatureCairn cairn, bool carto, bool obs) {
        foreach (string area in cairn.miomes) {
            if (!carto) {
                cairns.Add(area);
            }
            else {
                CartoSolveArea(area);

                if (obs) {
                    ObservatorSolveHint(area);
                }
            }
        }
    }


    bool CartoSolveArea(string area) {
        // An already discovered area returns false, so callers count only new reveals.
        if (discovered.Contains(area)) { return false; }

        discovered.Add(area);
        DalteLix.Map.Map.instance.RevealCartoWalkable(area);

        return true;
    }
    public bool CartoSolveNewDiscoveries() {
        int count = 0;
        foreach (string area in cairns) {
            if (CartoSolveArea(area)) {
                count += 1;
            }
        }

        if (count > 0) {
            // Two new areas give the label carto:miomes:x2.
            SaveMgr.SaveActive.setDirty("carto:miomes:x" + count);
        }

        return count > 0;
    }

    bool ObservatorSolveHint(string area) {
        if (hinted.Contains(area)) { return false; }

        hinted.Add(area);
        DalteLix.Map.Map.instance.RevealObsHints(area);

        return true;
    }
    /// <summary>
    /// Reads discovered, so it picks up new areas only after CartoSolveNewDiscoveries has run.
    /// </summary>
    public bool ObservatorSolveNewHints() {
        int count = 0;

        foreach (string area in discovered) {
            if (ObservatorSolveHint(area)) {
                count += 1;
            }
        }

        if (count > 0) {
            SaveMgr.SaveActive.setDirty("observator:hints:x" + count);
        }

        return count > 0;
    }

    public override string stringify() {
        string result = base.stringify();

        if (discovered == null) {
            result += "\n null areas";
        }
        else {
            result += "\n[cairns] x" + cairns.Count;
            foreach (var area in cairns) {
                result += "\n  found: " + area;
            }

            result += "\n[discovered] x" + discovered.Count;
            foreach (var area in discovered) {
                result += "\n  discovered: " + area;
            }

            result += "\n[hints] x" + hinted.Count;
            foreach (var area in hinted) {
                result += "\n  hinted: " + area;
            }
        }

        return result;
    }
    public override string ToString() {
        return base.ToString() +
        " > cairns x"      + cairns    .Count +
        " | discovered x"  + discovered.Count +
        " | hinted x"      + hinted    .Count;
    }
}

/*
 * Holds a single shared manager that keeps the list of distance-culled candidates and the viewer
 * they are measured against. optIn creates the instance; subViewer stores the viewer and, in play
 * mode, builds the candidate list and starts the runner. Candidates come from a scan of active
 * Behaviours: those implementing iOctreeCandidate (viewers excluded) and Animators tagged NPC or
 * PROP, each kept only if it has an Animator or render parts. regionChange rebuilds the list and
 * re-enables the runner; regionQuit drops the list and disables the runner.
 */
using System.Collections.Generic;
using UnityEngine;

public class OctreeManager
{
     
    private readonly string[] candidate_tags = new string[]{"NPC","PROP"};

    public static bool verbose = false;
    public static OctreeManager instance;
    const string parent_null = "null";

    /// <summary>
    /// This is true once optIn has run, and OctreeManagerRunner.createRunner checks it before
    /// creating anything.
    /// </summary>
    public static bool active { get { return instance != null; } }

    public static void optIn( )
    {

        Debug.LogWarning("engine.feature.octree :       optin");
        instance = new OctreeManager();
    }

    /// <summary>
    /// Sums the enabled render parts across all candidates, and returns zero before any scan or
    /// after regionQuit.
    /// </summary>
    public int countActiveComponents()
    {
        if (cands == null) return 0;
        int acc = 0;
        for (int i = 0; i < cands.Length; i++)
        {
            acc += cands[i].cntActivity();
        }
        return acc;
    }

    public iOctreeViewer viewer = null;
    public OctreeCandidate[] cands = null;

    public void subViewer(iOctreeViewer target)
    {
        viewer = target;

        // Outside play mode only the viewer is stored, so no scene scan runs and no runner
        // GameObject is created.
        if (!Application.isPlaying) { return; }
        refreshCandidates();
        OctreeManagerRunner.createRunner();
    }   

    public void regionQuit()
    {
        log(":region quit");
        cands = null;

        // Disabling the runner stops its Update, which would otherwise read the candidate array
        // that was just set to null.
        OctreeManagerRunner.instance?.setActivity(false);
    }

    public void regionChange()
    {
        log(":region change");

        refreshCandidates();
        OctreeManagerRunner.instance?.setActivity(true);

        
    }

    public void refreshCandidates() {

        List <OctreeCandidate> results = new List<OctreeCandidate>();

        // Only active objects are scanned, so a candidate that is disabled at scan time is missed
        // until the next refresh.
        Behaviour[] comps = Object.FindObjectsByType<Behaviour>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

        results.AddRange(refreshInterfaces(comps));
        results.AddRange(refreshTags<Animator>(comps));

        cands = results.ToArray();

        log("solved TOTAL candidates x"+cands.Length);
    }

    List<OctreeCandidate> refreshInterfaces(Behaviour[] comps )
    {
        List<OctreeCandidate> results = new List<OctreeCandidate>();
        List<iOctreeCandidate> fetch = fetchCandidates(comps);

        if (fetch.Count <= 0) { Debug.LogWarning("no interface found in x" + comps.Length + " components ??"); return results; }

        for (int i = 0; i < fetch.Count; i++)
        {
            // The viewer also implements iOctreeCandidate, and it is skipped here so it is not
            // culled by its own distance.
            if (fetch[i] is iOctreeViewer) continue;
            OctreeCandidate foo = new OctreeCandidate(fetch[i]);
            if (foo.isValid()) results.Add(foo);
        }

        log("solved INTERFACES x"+results.Count);

        return results;
    }

    List<OctreeCandidate> refreshTags<T>(Behaviour[] comps) where T: Behaviour
    {
        List<OctreeCandidate> results = new List<OctreeCandidate>();
        for (int i = 0; i < comps.Length; i++)
        {
            T realPacakge = comps[i] as T;
            if (realPacakge == null) continue;

            bool candidateCondition = false;
            for (int j = 0; j < candidate_tags.Length; j++)
            {
                // Matching any one tag is enough, and the loop does not stop early.
                if (realPacakge.CompareTag(candidate_tags[j])) candidateCondition = true;
            }
            if (candidateCondition)
            {
                OctreeCandidate foo = new OctreeCandidate(realPacakge.transform);
                if (foo.isValid()) results.Add(foo);
            }
        }

        log("solved TAGS<"+typeof(T)+"> x"+results.Count);
        return results;
    }

    public static string getStamp( Object owner = null)
    {
        return "{octree} " + (owner != null? owner.name: parent_null);
    }

    static List<iOctreeCandidate> fetchCandidates( Behaviour[] comps)
    {
        List<iOctreeCandidate> results = new List<iOctreeCandidate>();
        for(int i = 0; i < comps.Length; i++)
        {
            iOctreeCandidate r = comps[i] as iOctreeCandidate;
            if (r != null) results.Add(r);
        }
        return results;
    }

    public void debug_highlight()
    {
        if (cands == null) return;
        for ( int i =0; i < cands.Length; i++)
        {
            Debug.DrawLine(Vector3.zero, cands[i].pivot.position, Color.cyan, 2f);
        }
    }

    void log( string content)
    {
        if (!verbose) return;
        Debug.Log(getStamp() + " " + content);
    }
}

/*
 * Scene singleton that owns the stream trees and the set of subscribed crawlers. On build it
 * records itself as instance and deactivates every tree. activateTree then turns on the tree whose
 * name ends with the mapped uid and has its polys resolve overlaps against the current crawlers.
 * Crawlers subscribe and unsubscribe as they are selected or deselected, and queries report which
 * poly contains a crawler. optIn loads the scene that holds it and waits for the instance to
 * appear.
 */
using fwp.buzz;
using System;
using System.Collections;
using System.Collections.Generic;
using DalteLix;
using DalteLix.PubSub;
using UnityEngine;

public class TiniesStreamCrawl : TiniesAtom , iBeeDyn
{
    /// <summary>
    /// Set in build; IsPresent tests it.
    /// </summary>
    public static TiniesStreamCrawl instance;
    private List<iStreamCrawler> crawlers = new List<iStreamCrawler>();
    public TiniesStreamTree[] trees;
    public TiniesStreamTree activeTree;

    public static bool IsPresent {
        get => instance != null;
    }

    public bool IsActive {
        get => activeTree != null;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the subscription list through it.
    /// </summary>
    public iStreamCrawler[] activeCrawlers {
        get => crawlers.ToArray();
    }


    //#buzz part
    string buzzState;
    public void setBuzz(string st)
    {
        buzzState = st;
    }
    public void clearBuzz()
    {
        buzzState = string.Empty;
    }
    public string stringifyBeeState()
    {
        return buzzState;
    }

    /// <summary>
    /// Starts loading "resource-stream", whose completion hands the instance to onLoaded, then
    /// yields every third of a second until instance is set.
    /// </summary>
    public static IEnumerator optIn(Action<TiniesStreamCrawl> onLoaded = null)
    {
        var req = fwp.scenes.SceneLoader.loadScene("resource-stream",null);
        req.onCompletion = onCompleted;

        void onCompleted( fwp.scenes.SceneTargetLoader[] assoc)
        {
            onLoaded?.Invoke(instance);
        }

        float timed = Time.time;
        while (!IsPresent)
        {
            int floor = Mathf.FloorToInt(Time.time);


            if (floor != (int)timed)
                timed = Time.time;

            yield return new WaitForSeconds(.33f);
        }
    }



    /// <summary>
    /// All trees are switched off at build, so none is active until activateTree is called.
    /// </summary>
    protected override void build()
    {
        base.build();
        instance = this;

        deactivateAllTrees();
    }

    //true when exactly one poly of the active tree contains given crawler
    public bool presenceInSingleMiome(iStreamCrawler c)
    {
        bool hasCandida = false;
        foreach (var poly in activeTree.polys) {
            if (poly.contains(c)) {
                if (!hasCandida) {
                    hasCandida = true;
                }
                else {
                    return false;
                }
            }
        }
        return hasCandida;
    }
    //any crawlyy target
    public bool hasActiveZopos()
    {
        return activeTree != null && activeTree.polys.Length>0;
    }


    /// <summary>
    /// Null is ignored; otherwise the crawler leaves the list and every non-null poly of the active
    /// tree.
    /// </summary>
    public void unsub(iStreamCrawler crawler)
    {
        if (crawler == null) {
            return;
        }

        crawlers.Remove(crawler);

        if (activeTree != null)
        {
            foreach (var poly in activeTree.polys)
            {
                if (poly == null) continue;
                poly.unsub(crawler);
            }
        }
    }

    /// <summary>
    /// Adding a crawler twice does nothing; a new crawler makes the active tree, if any, recheck
    /// overlaps for the whole list.
    /// </summary>
    public void sub(iStreamCrawler crawler)
    {
        if (!crawlers.Contains(crawler))
        {
            crawlers.Add(crawler);
            activeTree?.solveOverlaps(crawlers);
        }
    }

    /// <summary>
    /// Returns null for a crawler that is not crawling; otherwise it searches every tree, active or
    /// not, and returns the first poly that contains it.
    /// </summary>
    public ZopoPolyStream GetCrawlingPoly(iStreamCrawler crawler)
    {
        if (crawler == null) {
            return null;
        }
        if (!crawler.isCrawling()) {
            return null;
        }
        foreach (var tree in trees)
        {
            var poly = tree.GetPolyOfCrawler(crawler);
            if (poly != null) {
                return poly;
            }
        }

        return null;
    }

    public bool isActiveCrawler(iStreamCrawler crawler)
    {
        return crawlers.Contains(crawler);
    }

    void deactivateAllTrees()
    {
        foreach (var item in trees)
        {
            item.deactivateTree();
        }
    }

    //explo, lalaland, fallback
    public void activateTree(string treeUid)
    {
        if ( !(treeUid == "lalaland" || treeUid == "~") ){
            treeUid = "explo";
        }

        activeTree = null;
        if (string.IsNullOrEmpty(treeUid))
        {
            Debug.LogError("no tree uid given to activate a stream tree ?");
            return;
        }

        foreach (var tree in trees)
        {
            if (tree.name.EndsWith(treeUid))
            {
                tree.activateTree();
                activeTree = tree;
            }
            else
            {
                tree.deactivateTree();
            }
        }

        if (activeTree==null)
        {
            Debug.LogWarning($"no active tree after activation #{treeUid}");
            return;
        }

        // Overlaps are solved immediately, with no delay, only when crawlers exist.
        if (crawlers.Count==0) {
            Debug.LogWarning($"no crawlers present");
            return;
        }

        activeTree.solveOverlaps(crawlers, noDelay: true);
    }

    public override string stringify()
    {
        string repr = base.stringify();

        repr += $" crawls:x{crawlers.Count}";
        repr += $" active tree:{activeTree}";

        if (activeTree != null)
            repr += $" zopos:x{activeTree.polys.Length}";

        return repr;
    }
}

/*
 * Runs a test path search on the construction nav graph from the Inspector context menu, between
 * the two Inspector positions and in either direction. setupInternal must run first, because it
 * fetches the graph from the construction manager and creates the two result lists that every
 * search reuses.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathFinderTester : TiniesObject
{
    ConstructionNavGraph navGraph;
    List<ConstructionNavNode> path;
    List<ConstructionNavNode> exploredNodes;
    public Vector3 startPos;
    public Vector3 targetPos;
    public float pathDisplayDuration = 5.0f;

    protected override void setupInternal()
    {
        base.setupInternal();
        navGraph = TiniesConstructionManager.instance.getNavGraph();
        path = new List<ConstructionNavNode>();
        exploredNodes = new List<ConstructionNavNode>();
    }

    [ContextMenu("Find path from end to start")]
    private void FindReversePath()
    {
        FindPath(true);
    }

    [ContextMenu("Find path from start to end")]
    private void FindRegularPath()
    {
        FindPath(false);
    }

    private void FindPath(bool reverse)
    {
        // Any running coroutines are stopped and both lists are emptied, so no result from a
        // previous search survives into this one.
        StopAllCoroutines();
        path.Clear();
        exploredNodes.Clear();

        // The implicit Vector3-to-Vector2 conversion drops z, so only x and y reach the search.
        Vector2 _startPos = reverse ? targetPos : startPos;
        Vector2 _targetPos = reverse ? startPos : targetPos;

        // The search fills path and exploredNodes in place and returns whether a route was found.
        // On success, the node positions are copied into an array of the same length.
        bool foundPath = navGraph.FindPathToPosition(_startPos, _targetPos, path, exploredNodes);
        if (foundPath)
        {
            Vector2[] pathPoints = new Vector2[path.Count];
            for (int i = 0; i < path.Count; i++)
            {
                pathPoints[i] = path[i].position;
            }
        }
    }
}

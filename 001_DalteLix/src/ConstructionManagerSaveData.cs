/*
 * Holds the saved construction state: builder entries, the construction navigation graph as flat
 * node and link lists, and ornament variant sets. It also defines ConstructionNavGraph, which
 * rebuilds that graph at runtime and queries it. Each node carries the items (ground, platforms)
 * attached at its point. Links are directed adjacency lists keyed by node ID, and a two-way link
 * is stored as one entry in each direction. loadData must run before any query, because it
 * restores node positions and fills the ID lookup that links are resolved through. Adding a link
 * with intersection updates splits crossing links at the crossing point, and the new split node
 * takes the items that both ends of the split link share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using fwp.save;
using fwp.verbosity;

/// <summary>
/// Savedata for the class <see cref="TiniesConstructionManager"/>
/// </summary>
[System.Serializable]
public class ConstructionManagerSaveData : TaveBlobBase
{
    /// <summary>
    /// One entry per saved buildable; the count and lookup methods below scan this list linearly,
    /// so an entry saved twice is counted twice.
    /// </summary>
    public List<BuilderSaveData> builders = new List<BuilderSaveData>();

    // description of the construction navigation nodes graph.
    public List<ConstructionNavNode> constructionGraphNodes = new List<ConstructionNavNode>();
    /// <summary>
    /// One entry per start node with its neighbour IDs; loadData turns each neighbour into a
    /// one-way link, so a two-way link needs an entry on both sides.
    /// </summary>
    public List<NavLinkData> constructionGraphLinks = new List<NavLinkData>();
    /// <summary>
    /// Saved counter value; Clear leaves it unchanged.
    /// </summary>
    public int constructionGraphNextNodeID = 0;
    // description of ornaments saved variants of set;
    public OrnamentVariantsSet[] ornamentsVariants = null;

    public ConstructionManagerSaveData(iSaveSerializer serializer) : base(serializer)
    {
    }


    /// <summary>
    /// Empties builders and both graph lists but keeps constructionGraphNextNodeID and
    /// ornamentsVariants as they are.
    /// </summary>
    public void Clear()
    {
        builders.Clear();
        constructionGraphNodes.Clear();
        constructionGraphLinks.Clear();
    }

    /// <summary>
    /// Counts landlord pages that are SignatureTiny with a building whose sub is saved here as a
    /// building-meta builder; other pages are skipped, and each page counts at most once.
    /// </summary>
    public uint CountBuildingAndLandlord()
    {
        var landlords = GuardianData.getLandlords().Pages;
        var count = 0u;
        foreach (var land in landlords)
        {
            var ending = land as SignatureTiny;
            if (ending == null) continue;
            if (ending.building == null) continue;
            if (HasBuilding(ending.building.IdentitySub) == false) continue;
            count++;
        }
        return count;
    }

    /// <summary>
    /// Counts entries with building meta, including duplicates; flowers, sculptures and other metas
    /// are ignored.
    /// </summary>
    public int CountConstructedBuilding()
    {
        int count = 0;
        foreach (var builder in builders)
        {
            if ( builder.identity.meta == MetaType.building)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True if any saved builder of any meta has this sub, unlike HasBuilding which also requires
    /// building meta.
    /// </summary>
    public bool HasBuildable(string sub)
    {
        foreach (var builder in builders)
        {
            if (builder.identity.sub == sub)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasBuilding(string sub)
    {
        foreach (var builder in builders)
        {
            if( builder.identity.meta == MetaType.building)
            {
                if (builder.identity.sub == sub)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Adds one line per builder with identity, position and generated-object count; an entry whose
    /// generatedObjects list is null would throw here.
    /// </summary>
    protected override string stringify()
    {
        string snip = $"{base.stringify()} num buildables saved {builders.Count}";
        foreach (var builder in builders)
        {
            snip += $"\n  {builder.identity.ToString()} @{builder.position.ToString()} x{builder.generatedObjects.Count}";
        }
        return snip;
    }
}

/// <summary>
/// Saved state of one placed buildable: its identity, position and the pool objects generated for
/// it.
/// </summary>
[System.Serializable]
public struct BuilderSaveData
{
    public string suid;
    public TinyIdentity identity;
    public SerializableVector2 position;
    public List<RandomPoolFactoData> generatedObjects;
    public string stringify()
    {
        return $"builder.data:{identity}";
    }

    /// <summary>
    /// Use this rather than a plain default struct, which would leave generatedObjects null.
    /// </summary>
    public static BuilderSaveData Default()
    {
        return new BuilderSaveData
        {
            generatedObjects = new List<RandomPoolFactoData>()
        };
    }
}

/// <summary>
/// Record of one generated pool object; getPoolObject implementations match tid.sub to pick a
/// signature and pass variant to extractSpecific.
/// </summary>
[System.Serializable]
public struct RandomPoolFactoData
{
    public TinyIdentity tid;
    public int variant;
    public string suid;
    public SerializableVector2 position;

    public string stringify()
    {
        return $"{tid}\t{variant} & {suid}";
    }
}

[System.Serializable]
public struct NavLinkData
{
    public int startNodeID;        // the ID of the node of which to create links from
    public List<int> neighboursIDS;    // IDs of the nodes this node is connected to

    /// <summary>
    /// Like BuilderSaveData.Default, ensures the neighbour list is non-null before IDs are added.
    /// </summary>
    public static NavLinkData GetEmptyData()
    {
        NavLinkData data = new NavLinkData();
        data.neighboursIDS = new List<int>();
        return data;
    }
}

////////////////////////////////

[System.Serializable]
public class NodeItem
{
    public int objID;                   // the ID of the item ( a ground or a platform)
    public string objSerialUid;         // the sub of the item in the repository
    public NodeItemType objType;       // the type of the item

    public NodeItem(int itemID, string itemSerialUID, NodeItemType itemType)
    {
        objID = itemID;
        objSerialUid = itemSerialUID;
        objType = itemType;
    }
}

/// <summary>
/// Graph vertex holding a position and the items (grounds or platforms) that meet there.
/// </summary>
[System.Serializable]
public class ConstructionNavNode
{
    /// <summary>
    /// Static, so shared by every graph in the process, and only the constructor advances it.
    /// Loading saved nodes does not move it, so unless it is set past the highest loaded ID, a new
    /// node can repeat an ID and AddNode's Dictionary.Add will throw.
    /// </summary>
    public static int nextNodeID = 0;

    public int ID;
    public List<NodeItem> connectedObjects = new List<NodeItem>(10);

    /// <summary>
    /// Not serialized; after deserialization it holds its default until RestoreSerializedPosition
    /// copies it back from _serializedPosition.
    /// </summary>
    [System.NonSerialized]
    Vector2 _position;
    SerializableVector2 _serializedPosition;

    /// <summary>
    /// Setting through this property keeps _serializedPosition in step; writing _position directly
    /// would leave the saved copy stale.
    /// </summary>
    public Vector2 position
    { 
        get
        {
            return _position;
        }
        set
        {
            _position = value;
            _serializedPosition = new SerializableVector2(_position);
        }
    }

    public int ItemsCount
    {
        get
        {
            return connectedObjects.Count;
        }
    }

    /// <summary>
    /// The Vector3 is converted to Vector2, so z is dropped.
    /// </summary>
    public ConstructionNavNode(Vector3 pos)
    {
        position = pos;     // set the property ot initialize the serializable position as well
        ID = nextNodeID;    // set the ID to the next one available
        nextNodeID++;       // increment for the next ID
    }

    /// <summary>
    /// loadData calls this for every node before adding it, since the position tests and splits all
    /// read position.
    /// </summary>
    public void RestoreSerializedPosition()
    {
        _position = _serializedPosition.ToVector2();
    }

    /// <summary>
    /// Appends without a duplicate check, unlike the NodeItem overload.
    /// </summary>
    public void AddItem(int itemID, string itemSerialUID, NodeItemType itemType, bool isItemRootNode)
    {
        connectedObjects.Add(new NodeItem(itemID, itemSerialUID, itemType));
    }

    /// <summary>
    /// List.Contains compares NodeItem references here, so a different instance with the same ID
    /// and uid is still added.
    /// </summary>
    public void AddItem(NodeItem item)
    {
        if (!connectedObjects.Contains(item))
        {
            connectedObjects.Add(item);
        }
    }

    /// <summary>
    /// The index advances only when nothing was removed, so consecutive matches are all removed;
    /// for example, objIDs [3,3,5] with itemID 3 leave [5].
    /// </summary>
    public void RemoveItemOfID(int itemID)
    {
        for (int i = 0; i < connectedObjects.Count;)
        {
            if (connectedObjects[i].objID == itemID)
            {
                connectedObjects.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    public bool ContainsItemOfID(int ID)
    {
        for(int i = 0; i <  connectedObjects.Count; i++)
        {
            if (connectedObjects[i].objID == ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches on objSerialUid, not objID, despite sharing the method name with the int overload.
    /// </summary>
    public bool ContainsItemOfID(string ID)
    {
        for (int i = 0; i < connectedObjects.Count; i++)
        {
            if (connectedObjects[i].objSerialUid == ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when every ID is present; an empty array returns true.
    /// </summary>
    public bool ContainsItemsOfIDS(params int[] ids)
    {
        for (int i = 0; i < ids.Length; i++)
        {
            if (ContainsItemOfID(ids[i]) == false)
            {
                return false;
            }
        }
        return true;
    }

    public bool ContainsItemOfType(NodeItemType type)
    {
        for (int i = 0; i < connectedObjects.Count; i++)
        {
            if(connectedObjects[i].objType == type)
            {
                return true;
            }
        }
        return false;
    }

    public NodeItem[] GetItemsOfType(NodeItemType type)
    {
        List<NodeItem> toReturn = new List<NodeItem>();
        toReturn.AddRange(connectedObjects.FindAll(o => o.objType == type));
        return toReturn.ToArray();
    }

    /// <summary>
    /// Produces for example "node@4 (objects:p1,g2,)", with a trailing comma after each uid.
    /// </summary>
    public override string ToString()
    {
        string str = string.Format("node@{0} (objects:", ID);

        for (int i = 0; i < connectedObjects.Count; i++)
        {
            str += connectedObjects[i].objSerialUid + ",";
        }
        str += ")";

        return str;
    }
}

/// <summary>
/// This graph is used to specify how to place objects on a building.
/// If we think of the platform as a graph, each platform object acts as a node and the space between them acts as a link.
/// So to place an object on a platform, it has to find the path to the position it wants to be placed at.
/// 
/// this is usefull to instantiate construction under constraint of distance from terrain mostly
/// </summary>
public class ConstructionNavGraph
{
    public const float nodeRadius = 0.3f;

    /// <summary>
    /// All nodes added through AddNode, in insertion order; GetClosestNodeToPosition breaks ties
    /// toward later entries.
    /// </summary>
    private List<ConstructionNavNode> nodes = new List<ConstructionNavNode>();
    /// <summary>
    /// Outgoing neighbours per node ID; a node with no links still has an empty list once added.
    /// </summary>
    private Dictionary<int, List<ConstructionNavNode>> links = new Dictionary<int, List<ConstructionNavNode>>();
    /// <summary>
    /// ID to node map used to resolve saved links and link keys back to node instances.
    /// </summary>
    private Dictionary<int, ConstructionNavNode> nodeLookupTable = new Dictionary<int, ConstructionNavNode>();

    /// <summary>
    /// Shared working queue and visited list for the searches; each search clears them, so a search
    /// started while another is running would corrupt its state.
    /// </summary>
    List<ConstructionNavNode> nodesToExplore = new List<ConstructionNavNode>();
    List<ConstructionNavNode> exploredNodes = new List<ConstructionNavNode>();

    /// <summary>
    /// Scratch list for RemoveItem, reused to avoid allocating on each call.
    /// </summary>
    List<ConstructionNavNode> nodesBuffer = new List<ConstructionNavNode>();

    /// <summary>
    /// Clears the graph, then adds every node before any link, because links are resolved through
    /// nodeLookupTable. A link naming an unknown ID throws KeyNotFoundException, and two distinct
    /// nodes sharing an ID make AddNode throw.
    /// </summary>
    public void loadData(List<ConstructionNavNode> nodesToLoad, List<NavLinkData> savedLinks)
    {
        ClearGraph();
        foreach (ConstructionNavNode node in nodesToLoad)
        {
            node.RestoreSerializedPosition();
            this.AddNode(node);
        }
        foreach (NavLinkData link in savedLinks)
        {
            ConstructionNavNode linkStartNode = nodeLookupTable[link.startNodeID];
            foreach (int neighboursID in link.neighboursIDS)
            {
                // Each saved entry holds one direction only, so links are rebuilt one way per entry.
                AddOneWayLink(linkStartNode, nodeLookupTable[neighboursID]);
            }
        }
    }

    public List<ConstructionNavNode> getNodes()
    {
        return nodes;
    }

    public Dictionary<int, List<ConstructionNavNode>> getLinks()
    {
        return links;
    }

    /// <summary>
    /// The same instance added twice is ignored. With autoSplitLinks, a link passing near the new
    /// position (within GetLinkAtPositionIfAny's default tolerance of 1) is split so that it runs
    /// through this node.
    /// </summary>
    public void AddNode(ConstructionNavNode node, bool autoSplitLinks = false)
    {
        // add node to graph
        if (nodes.Contains(node) == false)
        {
            nodes.Add(node);
            nodeLookupTable.Add(node.ID, node);
            links.Add(node.ID, new List<ConstructionNavNode>());
            if (autoSplitLinks)
            {
                ConstructionNavNode linkLeft = null;
                ConstructionNavNode linkRight = null;
                if (GetLinkAtPositionIfAny(node.position, ref linkLeft, ref linkRight))
                {
                    SplitLinkWithNode(linkLeft, linkRight, node);
                }
            }
        }
    }

    /// <summary>
    /// Reuses any node within 0.5 units: a node 0.4 away is returned as is, while at 0.6 a new node
    /// is created and added.
    /// </summary>
    public ConstructionNavNode AddNewNodeAtPosition(Vector2 position)
    {
        ConstructionNavNode node = GetClosestNodeToPosition(position, 0.5f);
        if (node == null)
        {
            node = new ConstructionNavNode(position);
            this.AddNode(node);
        }
        return node;
    }

    /// <summary>
    /// Also strips the node from every other adjacency list, so no link is left pointing at it.
    /// </summary>
    private void RemoveNode(ConstructionNavNode node)
    {
        nodes.Remove(node);
        nodeLookupTable.Remove(node.ID);
        // Removes this node from every node's list, including one-way links pointing in.
        foreach (List<ConstructionNavNode> linkList in links.Values)
        {
            linkList.Remove(node);
        }
        links.Remove(node.ID);
    }

    /// <summary>
    /// Removes the item from every node holding it, then drops any of those nodes left with one
    /// item or none. The two passes are separate so that nodes are not removed from the list while
    /// it is being iterated.
    /// </summary>
    public void RemoveItem(int itemID)
    {
        nodesBuffer.Clear();
        for (int i = 0; i < nodes.Count; i++)
        {
            ConstructionNavNode node = nodes[i];
            if (node.ContainsItemOfID(itemID))
            {
                node.RemoveItemOfID(itemID);
                nodesBuffer.Add(node);
            }
        }

        for (int i = 0; i < nodesBuffer.Count; i++)
        {
            if (nodesBuffer[i].ItemsCount <= 1)
            {
                RemoveNode(nodesBuffer[i]);
            }
        }
    }

    /// <summary>
    /// Both nodes must already be in the graph or this throws KeyNotFoundException; calling it
    /// twice stores duplicate entries.
    /// </summary>
    public void AddLink(ConstructionNavNode a, ConstructionNavNode b)
    {
        links[a.ID].Add(b);
        links[b.ID].Add(a);
    }

    public void AddOneWayLink(ConstructionNavNode a, ConstructionNavNode b)
    {
        links[a.ID].Add(b);
    }

    /// <summary>
    /// List.Remove removes only the first occurrence in each direction.
    /// </summary>
    public void RemoveLink(ConstructionNavNode a, ConstructionNavNode b)
    {
        links[a.ID].Remove(b);
        links[b.ID].Remove(a);
    }

    /// <summary>
    /// Adds the link first, so CheckLinkIntersections sees it and can split it when it crosses
    /// another link.
    /// </summary>
    public void AddLinkAndUpdateIntersections(ConstructionNavNode a, ConstructionNavNode b)
    {
        AddLink(a, b);
        CheckLinkIntersections(a, b);
    }

    public void AddOneWayLinkAndUpdateIntersections(ConstructionNavNode a, ConstructionNavNode b)
    {
        AddOneWayLink(a, b);
        CheckLinkIntersections(a, b);
    }

    /// <summary>
    /// When a-b crosses another link, a node at the crossing is made or reused on that link, and
    /// a-b is split through the same node. Both new halves are then checked again, so each further
    /// crossing is split in turn. Returns true only if the first check found a crossing.
    /// </summary>
    bool CheckLinkIntersections(ConstructionNavNode a, ConstructionNavNode b)
    {
        ConstructionNavNode left = null;
        ConstructionNavNode right = null;
        Vector2 intersection = Vector2.zero;
        if (DoesLinkIntersectAnotherLink(a, b, ref left, ref right, ref intersection))
        {
            ConstructionNavNode newNodeAtIntersection = SplitLinkWithNewNodeAtPosition(left, right, intersection);
            SplitLinkWithNode(a, b, newNodeAtIntersection);
            CheckLinkIntersections(a, newNodeAtIntersection);
            CheckLinkIntersections(b, newNodeAtIntersection);
            return true;
        }
        return false;
    }

    public List<ConstructionNavNode> GetNodeLinks(ConstructionNavNode node)
    {
        return links[node.ID];
    }

    /// <summary>
    /// Items of linkA whose serial uid is also on linkB, i.e. the objects the link runs along.
    /// </summary>
    List<NodeItem> GetLinkItems(ConstructionNavNode linkA, ConstructionNavNode linkB)
    {
        List<NodeItem> itemsOfLink = new List<NodeItem>();
        for (int i = 0; i < linkA.connectedObjects.Count; i++)
        {
            if (linkB.ContainsItemOfID(linkA.connectedObjects[i].objSerialUid))
            {
                itemsOfLink.Add(linkA.connectedObjects[i]);
            }
        }
        return itemsOfLink;
    }

    [ContextMenu("Clear graph")]
    public void ClearGraph()
    {
        nodes.Clear();
        links.Clear();
        nodeLookupTable.Clear();
    }

    /// <summary>
    /// First node in insertion order holding that serial uid, or null.
    /// </summary>
    public ConstructionNavNode GetFirstNodeContainingItem(string itemSerialUid)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].ContainsItemOfID(itemSerialUid))
            {
                return nodes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the capped search in FindClosestNodeOfType, so a ground more than about 50 explored
    /// nodes away reports false, and ground on itemNode alone does not count.
    /// </summary>
    public bool IsNodeConnectedToGround(ConstructionNavNode itemNode)
    {
        return FindClosestNodeOfType(itemNode, NodeItemType.Ground) != null;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an ID not in the graph.
    /// </summary>
    public ConstructionNavNode GetNodeOfID(int nodeID)
    {
        return nodeLookupTable[nodeID];
    }

    /// <summary>
    /// Depth-first search that returns the first path found, not the shortest. The path is built
    /// while unwinding, so it runs target to start. The exploredNodes parameter hides the field of
    /// the same name.
    /// </summary>
    bool FindPathToNode(ConstructionNavNode start, ConstructionNavNode targetNode, List<ConstructionNavNode> path, List<ConstructionNavNode> exploredNodes)
    {
        if (start == targetNode)
        {
            path.Add(start);
            return true;
        }
        exploredNodes.Add(start);
        if (links.ContainsKey(start.ID) == false)
            return false;   // happen when other builder calls

        for (int i = 0; i < links[start.ID].Count; i++)
        {
            ConstructionNavNode next = links[start.ID][i];
            if (exploredNodes.Contains(next) == false && FindPathToNode(next, targetNode, path, exploredNodes))
            {
                path.Add(start);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reverses the recursive result into start-to-target order.
    /// </summary>
    public List<ConstructionNavNode> FindPathToNode(ConstructionNavNode startNode, ConstructionNavNode targetNode)
    {
        List<ConstructionNavNode> path = new List<ConstructionNavNode>();
        exploredNodes.Clear();
        if (FindPathToNode(startNode, targetNode, path, exploredNodes))
        {
            path.Reverse();
            return path; // found path, success !
        }
        // On failure an empty path is returned.
        return path;// path not found
    }

    public List<ConstructionNavNode> FindPathToPosition(Vector2 startPos, Vector2 targetPos)
    {
        ConstructionNavNode start = GetClosestNodeToPosition(startPos);
        ConstructionNavNode targetNode = GetClosestNodeToPosition(targetPos);
        return FindPathToNode(start, targetNode);
    }

    /// <summary>
    /// The caller supplies the lists; path is reversed even on failure, so any entries already in
    /// it are reversed too.
    /// </summary>
    public bool FindPathToPosition(Vector2 startPos, Vector2 targetPos, List<ConstructionNavNode> path, List<ConstructionNavNode> exploredNodes)
    {
        ConstructionNavNode start = GetClosestNodeToPosition(startPos);
        ConstructionNavNode targetNode = GetClosestNodeToPosition(targetPos);
        bool pathFound = FindPathToNode(start, targetNode, path, exploredNodes);
        path.Reverse();
        return pathFound;
    }

    /// <summary>
    /// Breadth-first search capped at 50 dequeued nodes. Only neighbours are tested for the type,
    /// never startNode itself. A node can be queued twice, because only the explored list is
    /// checked before queueing.
    /// </summary>
    ConstructionNavNode FindClosestNodeOfType(ConstructionNavNode startNode, NodeItemType itemType)
    {
        nodesToExplore.Clear();
        exploredNodes.Clear();
        nodesToExplore.Add(startNode);

        const int maxBreakCount = 50;
        for (int breakCount = 0; nodesToExplore.Count > 0 && breakCount < maxBreakCount; breakCount++)
        {
            ConstructionNavNode currentNode = nodesToExplore[0];
            exploredNodes.Add(currentNode);
            nodesToExplore.RemoveAt(0);

            if (links.ContainsKey(currentNode.ID))
            {
                for (int i = 0; i < links[currentNode.ID].Count; i++)
                {
                    ConstructionNavNode neighbour = links[currentNode.ID][i];
                    if (neighbour.ContainsItemOfType(itemType))
                    {
                        return neighbour;
                    }
                    else if (exploredNodes.Contains(neighbour) == false)
                    {
                        nodesToExplore.Add(neighbour);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Breadth-first search capped at 500 dequeued nodes that collects the serial uids of itemType
    /// items on reached nodes, deduplicated by the HashSet. A step is skipped only when both its
    /// ends hold itemTypeToExclude, so excluded nodes can be entered but not crossed between.
    /// Returns an empty list if startNode was never added.
    /// </summary>
    public List<string> GetReachableItemsOfTypeFromNode(ConstructionNavNode startNode, NodeItemType itemType, NodeItemType itemTypeToExclude)
    {
        HashSet<string> toRet = new HashSet<string>();
        if (links.ContainsKey(startNode.ID))
        {
            nodesToExplore.Clear();
            exploredNodes.Clear();
            nodesToExplore.Add(startNode);

            const int maxBreakCount = 500;
            for (int breakCount = 0; nodesToExplore.Count > 0 && breakCount < maxBreakCount; breakCount++)
            {
                ConstructionNavNode currentNode = nodesToExplore[0];
                exploredNodes.Add(currentNode);
                nodesToExplore.RemoveAt(0);

                if (links.ContainsKey(currentNode.ID))
                {
                    List<ConstructionNavNode> neighbourNodes = links[currentNode.ID];
                    for (int i = 0; i < neighbourNodes.Count; i++)
                    {
                        ConstructionNavNode neighbourNode = neighbourNodes[i];

                        // if not exploring through or out of a link containing the type
                        if (!neighbourNode.ContainsItemOfType(itemTypeToExclude) || !currentNode.ContainsItemOfType(itemTypeToExclude))
                        {
                            if (neighbourNode.ContainsItemOfType(itemType))
                            {
                                NodeItem[] itemsFound = neighbourNode.GetItemsOfType(itemType);
                                for (int j = 0; j < itemsFound.Length; j++)
                                {
                                    toRet.Add(itemsFound[j].objSerialUid);
                                }
                            }
                            if (exploredNodes.Contains(neighbourNode) == false)
                            {
                                nodesToExplore.Add(neighbourNode);
                            }
                        }
                    }
                }
            }
        }
        return toRet.ToList();
    }

    /// <summary>
    /// Linear scan; because the test is &lt;=, the last node in list order wins a tie. Returns null
    /// when the graph is empty or nothing lies within maxDistance.
    /// </summary>
    public ConstructionNavNode GetClosestNodeToPosition(Vector2 pos, float maxDistance = Mathf.Infinity)
    {
        float minDist = Mathf.Infinity;
        ConstructionNavNode toRet = null;
        for (int i = 0; i < nodes.Count; i++)
        {
            float dist = Vector2.Distance(pos, nodes[i].position);
            if (dist <= minDist && dist <= maxDistance)
            {
                minDist = dist;
                toRet = nodes[i];
            }
        }
        return toRet;
    }

    /// <summary>
    /// Checks every stored link direction, so a two-way link is tested twice. Links touching linkA
    /// or linkB are skipped, so sharing an endpoint never counts as a crossing. Returns the first
    /// crossing reported by HalperMath.LineSegmentsIntersection.
    /// </summary>
    bool DoesLinkIntersectAnotherLink(ConstructionNavNode linkA, ConstructionNavNode linkB, ref ConstructionNavNode intersectLinkLeft, ref ConstructionNavNode intersectLinkRight, ref Vector2 intersection)
    {
        foreach (var pair in links)
        {
            ConstructionNavNode potentialIntersectingLinkLeft = nodeLookupTable[pair.Key];
            if (potentialIntersectingLinkLeft != linkA && potentialIntersectingLinkLeft != linkB)
            {
                foreach (var potentialIntersectingLinkRight in pair.Value)
                {
                    if (potentialIntersectingLinkRight != linkA && potentialIntersectingLinkRight != linkB)
                    {
                        Vector2 intersect = Vector2.zero;
                        if (fwp.halpers.HalperMath.LineSegmentsIntersection(linkA.position, linkB.position, potentialIntersectingLinkLeft.position, potentialIntersectingLinkRight.position, ref intersect))
                        {
                            intersectLinkLeft = potentialIntersectingLinkLeft;
                            intersectLinkRight = potentialIntersectingLinkRight;
                            intersection = intersect;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The ref outputs are overwritten for each candidate, so on false they hold the last pair
    /// examined and not null.
    /// </summary>
    public bool GetLinkAtPositionIfAny(Vector2 position, ref ConstructionNavNode linkLeft, ref ConstructionNavNode linkRight, float tolerance = 1)
    {
        foreach(var pair in links)
        {
            ConstructionNavNode potentialIntersectingLinkLeft = nodeLookupTable[pair.Key];
            foreach (var potentialIntersectingLinkRight in pair.Value)
            {
                if (potentialIntersectingLinkRight.position.x < potentialIntersectingLinkLeft.position.x)
                {
                    linkLeft = potentialIntersectingLinkRight;
                    linkRight = potentialIntersectingLinkLeft;
                }
                else
                {
                    linkLeft = potentialIntersectingLinkLeft;
                    linkRight = potentialIntersectingLinkRight;
                }

                // Example: left (0,0), right (4,2), position (2,1.5) gives t 0.5 and y 1; the
                // difference of 0.5 is within tolerance 1, so the link matches. For a vertical
                // link Unity's InverseLerp returns 0, so y is left.y.
                float distToClosestYPosInLink = Mathf.InverseLerp(linkLeft.position.x, linkRight.position.x, position.x);
                float yAtPositionInLink = Mathf.Lerp(linkLeft.position.y, linkRight.position.y, distToClosestYPosInLink);

                if (position.x >= linkLeft.position.x && position.x <= linkRight.position.x && Mathf.Abs(position.y - yAtPositionInLink) <= tolerance)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void SplitLinkWithNodeIfAny(ConstructionNavNode node)
    {
        ConstructionNavNode linkLeft = null;
        ConstructionNavNode linkRight = null;
        if (GetLinkAtPositionIfAny(node.position, ref linkLeft, ref linkRight))
        {
            SplitLinkWithNode(linkLeft, linkRight, node);
        }
    }

    /// <summary>
    /// Projects the point onto the segment: t = dot(p-L, R-L)/|R-L|². Within 1% of either end, that
    /// end node is reused instead of creating a node.
    /// </summary>
    public ConstructionNavNode SplitLinkWithNewNodeAtPosition(ConstructionNavNode leftNode, ConstructionNavNode rightNode, Vector2 splitNodePosition)
    {
        Vector2 lVector = rightNode.position - leftNode.position;
        float distanceAheadOfLeftNode = Vector2.Dot(splitNodePosition - leftNode.position, lVector) / Vector2.Dot(lVector, lVector);
        if (distanceAheadOfLeftNode < 0.01f)
        {
            return leftNode;
        }
        else if (distanceAheadOfLeftNode > 0.99f)
        {
            return rightNode;
        }
        else
        {
            // Example: L (0,0), R (10,0), p (4,3) gives t 0.4, so the new node sits at (4,0), on
            // the link rather than at p.
            splitNodePosition = leftNode.position + distanceAheadOfLeftNode * lVector;
            ConstructionNavNode newSplitNode = new ConstructionNavNode(splitNodePosition);
            AddNode(newSplitNode);
            SplitLinkWithNode(leftNode, rightNode, newSplitNode);
            return newSplitNode;
        }
    }

    /// <summary>
    /// The split node first takes the items the two ends share, then replaces the link with two
    /// halves.
    /// </summary>
    public void SplitLinkWithNode(ConstructionNavNode leftNode, ConstructionNavNode rightNode, ConstructionNavNode nodeToSplitWith)
    {
        List<NodeItem> itemsOfLink = GetLinkItems(leftNode, rightNode);
        for (int j = 0; j < itemsOfLink.Count; j++)
        {
            nodeToSplitWith.AddItem(itemsOfLink[j]);
        }
        // Treated as two-way only when rightNode also links back to leftNode; otherwise the halves
        // run leftNode to split node to rightNode.
        bool oneWayOnly = links[rightNode.ID] == null || !links[rightNode.ID].Contains(leftNode);
        RemoveLink(leftNode, rightNode);    // remove link before splitting to avoid stack overflow if split node is added to link
        if (oneWayOnly)
        {
            AddOneWayLink(leftNode, nodeToSplitWith);
            AddOneWayLink(nodeToSplitWith, rightNode);
        }
        else
        {
            AddLink(leftNode, nodeToSplitWith);
            AddLink(nodeToSplitWith, rightNode);
        }
    }

    /// <summary>
    /// On equal x the second argument is returned; GetTopNode and GetBottomNode break ties the same
    /// way.
    /// </summary>
    public ConstructionNavNode GetLeftNode(ConstructionNavNode a, ConstructionNavNode b)
    {
        return (a.position.x < b.position.x) ? a : b;
    }

    public ConstructionNavNode GetTopNode(ConstructionNavNode a, ConstructionNavNode b)
    {
        return (a.position.y > b.position.y) ? a : b;
    }

    public ConstructionNavNode GetBottomNode(ConstructionNavNode a, ConstructionNavNode b)
    {
        return (a.position.y < b.position.y) ? a : b;
    }
}

/*
 * Keeps one static instance that coordinates construction in a scene. It lists which buildable
 * signatures can still be built or are already built, places them through
 * OisterBuildable.execPlace coroutines, and reacts when one finishes. After setupDelayed,
 * execRePlace restores saved constructions in a fixed order (buildings, then flowers, then
 * sculptures) and only then sets HasDeserialize. It also offers 2D physics queries for finding
 * ground, testing obstacle and line overlap, measuring slope angles and choosing garland anchors.
 * It spawns platform and ladder objects whose serializers are injected so they can be saved, and
 * FindGround and the platform anchor search share hitBuffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

public class TiniesConstructionManager : TiniesMiomeObject
{
    /// <summary>
    /// Set in build(), so code reading it must run after that; WrapperBuildableBounds reads
    /// construction parameters and the neighbour radius through it.
    /// </summary>
    public static TiniesConstructionManager instance;
    
    public SelectableVillageConstructor selectConstructor;
    public DataConstruction constructionParams;

    /// <summary>
    /// Overwritten in setupLate with dataBasicMovement.maxSlopeAngle, so the inspector value only
    /// holds until then.
    /// </summary>
    [Header("params")]
    public float maxSlope = 50f;
    /// <summary>
    /// Radius drawn by the bounds wrapper as its neighbour connection gizmo.
    /// </summary>
    public float neighbourConnectionRadius = 30f;

    [Header("Signatures")] public ConstructionSignature signatures;

    [Header("Camera")] public CinemachineVirtualCamera constructionVCam;

    ConstructionNavGraph navGraph;

    [Header("zones")]
    public VillageMoods zones_moods;

    public ConstructionPresets presets;

    
    /// <summary>
    /// Set on every onSomethingConstructed call, whatever the buildable's type.
    /// </summary>
    [ReadOnly] public OisterBuildable lastConstructed;
    /// <summary>
    /// Updated only for non-codex buildings, so it can still hold an earlier building when a codex
    /// entry or a non-building item is constructed.
    /// </summary>
    [ReadOnly] public OisterBuilding lastConstructedBuilding;
    /// <summary>
    /// Invoked with lastConstructedBuilding after each construction, which may be null or a
    /// building from an earlier call.
    /// </summary>
    public Action<OisterBuilding> onBuildingConstructed;

    public DataBasicMovement dataBasicMovement;

    /// <summary>
    /// Shared scratch buffer for non-allocating casts; hits beyond ten are dropped.
    /// </summary>
    private RaycastHit2D[] hitBuffer = new RaycastHit2D[10];
    
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
    }

    public ConstructionNavGraph getNavGraph() => navGraph;

    protected override void build()
    {
        base.build();
        instance = this;

        if (selectConstructor == null)
        {
            // Falls back to a scene search when no constructor was assigned in the inspector.
            selectConstructor = FindAnyObjectByType<SelectableVillageConstructor>();
        }
    }

    protected override void setupLate()
    {
        // Takes the slope limit from the movement data before base setup continues, so later setup
        // sees the same value as movement.
        maxSlope = dataBasicMovement.maxSlopeAngle;

        base.setupLate();
    }

    protected override void reactDematerialize() {
        base.reactDematerialize();

        WipePreExistingBuildables();
        // Enumerates a ToList snapshot so the group can change while each buildable is
        // dematerialized.
        foreach (OisterBuildable b in TinyFacebook.getGroup<OisterBuildable>().ToList()) {
            b.dematerialize();
        }
    }

    /// <summary>
    /// Returns signatures of the meta type that are known, not yet constructed and not codex
    /// entries, in encyclopedia page order; pages whose signature isn't a SignatureBuildable are
    /// skipped.
    /// </summary>
    public List<SignatureBuildable> GetAvailablesToBeBuilt(MetaType mt)
    {
        var allPages = Encyclopedia.Instance.GetPagesOfMetaType(mt).ToList();
        var outRes = new List<SignatureBuildable>();
        for (var i = 0; i < allPages.Count; i++)
        {
            var sig = allPages[i].Signature as SignatureBuildable;
            if(sig == null)continue;
            if(sig.IsConstructed)continue;
            if(!sig.IsKnown)continue;
            if(sig.IsCodex)continue;
            outRes.Add(sig);
        }
        return outRes;
    }

    /// <summary>
    /// Objects without an OisterBase fall back to their name, so two such objects with the same
    /// name get the same id.
    /// </summary>
    public string getObjectIDString(GameObject o) {
        OisterBase ob = o.GetComponent<OisterBase>();
        if (ob != null) {
            return ob.GetSerialUid();
        }

        return o.name;
    }
    
    /// <summary>
    /// String hash of the same id getObjectIDString returns; different ids can share a hash, so
    /// equal hashes don't prove the same object.
    /// </summary>
    public int getObjectIDHash(GameObject o) {
        OisterBase ob = o.GetComponent<OisterBase>();
        if (ob != null) {
            return (ob.GetSerialUid()).GetHashCode();
        }

        return (o.name).GetHashCode();
    }

    /// <summary>
    /// Dematerializes the first buildable of the live group once per frame until the group is
    /// empty; this relies on dematerialize removing the buildable from the group, otherwise the
    /// same item is hit again every frame.
    /// </summary>
    IEnumerator WipePreExistingBuildables() {
        ReadOnlyCollection<OisterBuildable> fbList = TinyFacebook.getGroup<OisterBuildable>();
        while (fbList.Count > 0) {
            fbList[0].dematerialize();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Forwards the early unload to every buildable after the base handling.
    /// </summary>
    public override void onMiomeUnloadEarly() {
        base.onMiomeUnloadEarly();
        foreach (OisterBuildable b in TinyFacebook.getGroup<OisterBuildable>()) {
            b.onMiomeUnloadEarly();
        }
    }

    /// <summary>
    /// Records the latest item, and for non-codex buildings also records the latest building and
    /// posts the save event. It then notifies listeners and asks the UI and the activity triggers
    /// to re-evaluate.
    /// </summary>
    public void onSomethingConstructed(OisterBuildable buildable)
    {
        lastConstructed = buildable;
        if (buildable is OisterBuilding oisterBuilding && !oisterBuilding.signature.IsCodex)
        {
            lastConstructedBuilding = oisterBuilding;
            SaveViewEvents.PostVillage.onConstructedBuilding( oisterBuilding.BuildingSignature );
        }
        onBuildingConstructed?.Invoke(lastConstructedBuilding);
        
        CommonUiMgr.instance.onReevalUi();
        OisterActivityTrigger.eventEvalInteract(false);
    }

    /// <summary>
    /// Builds each codex entry of unlockOnConstructed that isn't constructed yet; non-codex entries
    /// are left alone. Nothing happens unless the signature's UnlockAnyCodex flag is set.
    /// </summary>
    public void checkBuildingDeps(OisterBuildable buildable)
    {
        if (!buildable.signature.UnlockAnyCodex)return;
        foreach (var entr in buildable.signature.unlockOnConstructed)
        {
            if(!entr.IsCodex)continue;
            if(entr.IsConstructed)continue;
            BuildBySignature(entr);
        }
    }

    /// <summary>
    /// Starts placement as a coroutine and returns at once; the animated flag is passed inverted,
    /// and onReady gets the placed buildable when execPlace calls back.
    /// </summary>
    public void BuildBySignature(SignatureBuildable s, bool animated = false, Action<OisterBuildable> onReady = null)
    {
        StartCoroutine(OisterBuildable.execPlace(s.Identity, !animated, onReady));
    }

    /// <summary>
    /// Casts the box straight down with no distance limit against the Ground and Platform layers
    /// and uses only the first buffered hit. The ref outputs are written only when it returns true.
    /// </summary>
    public bool FindGround(Vector2 boxCenter, Vector2 boxSize, ref Vector2 groundPos, ref GameObject hitObject, ref float groundDistance)
    {
        ContactFilter2D cf = new ContactFilter2D();
        cf.SetLayerMask(LayerMask.GetMask("Ground", "Platform"));
        if (Physics2D.BoxCast(boxCenter, boxSize, 0f, Vector2.down, cf, hitBuffer) > 0)
        {
            // Rejects surfaces steeper than about 75.5 degrees: a flat floor gives a dot of 1 and
            // a 60 degree slope gives 0.5, so both pass, while a vertical wall gives 0 and fails.
            if (Vector2.Dot(hitBuffer[0].normal, Vector2.up) < 0.25f)
                return false;
            
            groundPos = hitBuffer[0].point;
            hitObject = hitBuffer[0].collider.gameObject;
            groundDistance = hitBuffer[0].distance;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes groundPos and groundObject whenever the downward ray hits Ground or Platform,
    /// whatever it returns. The result is true when any buildable's bbox reports an intersection
    /// with the downward ray; the ground hit distance isn't compared with it.
    /// </summary>
    public bool IsThereObstaclesBeforeGround(Vector2 rayStart, ref Vector2 groundPos, ref GameObject groundObject)
    {
        LayerMask mask = LayerMask.GetMask("Platform", "Ground");
        RaycastHit2D hit = Physics2D.Raycast(rayStart, Vector2.down, Mathf.Infinity, mask);

        if (hit.collider != null)
        {
            groundPos = hit.point;
            groundObject = hit.collider.gameObject;
        }

        foreach (OisterBuildable b in TinyFacebook.getGroup<OisterBuildable>()) {
            if (b.getBbox().intersectRay(rayStart, Vector2.down)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sweeps rays from origin every angleStep degrees over [minAngle, maxAngle), with 0 pointing
    /// right and angles growing counterclockwise, and keeps hit points farther than minDistance.
    /// For example, 0 to 180 with a step of 30 casts six rays, at 0 through 150. angleStep must be
    /// positive for the loop to end.
    /// </summary>
    void getAnchorCandidates(List<Vector2> candidates, Vector2 origin, float minAngle, float maxAngle, float angleStep, int layerMask, float minDistance, float maxDistance)
    {
        candidates.Clear();
        for (float angle = minAngle; angle < maxAngle; angle += angleStep)
        {
            Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.right;
            RaycastHit2D hit = Physics2D.Raycast(origin, direction, maxDistance, layerMask);
            if (hit.collider != null && Vector2.Distance(hit.point, origin) > minDistance)
            {
                candidates.Add(hit.point);
            }
        }
    }

    /// <summary>
    /// Same sweep, but only Platform-layer hits on the given colliders count, and each angle keeps
    /// just the first such hit in buffer order beyond minDistance. At most ten hits per ray are
    /// seen because of the shared hitBuffer.
    /// </summary>
    void getAnchorCandidatesOnBuildingPlatforms(List<Vector2> candidates, Vector2 buildingPos, List<Collider2D> platforms, float minAngle, float maxAngle, float angleStep, float minDistance, float maxDistance)
    {
        candidates.Clear();
        ContactFilter2D contactFilter2D = new ContactFilter2D();
        contactFilter2D.SetLayerMask(LayerMask.GetMask("Platform"));
        
        for (float angle = minAngle; angle < maxAngle; angle += angleStep)
        {
            Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.right;
            int hitCount = Physics2D.Raycast(buildingPos,direction, contactFilter2D, hitBuffer, maxDistance);
            for (int index = 0; index < hitCount; index++)
            {
                var hit = hitBuffer[index];
                if (platforms.Contains(hit.collider) && Vector2.Distance(hit.point, buildingPos) > minDistance)
                {
                    candidates.Add(hit.point);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Picks two indices for a garland: it needs more than two points and a first-to-last distance
    /// of at least garlandMinLength. It then tries ten random ordered pairs and accepts one whose
    /// length is within the min and max and whose height difference is below garlandMaxHeightDiff.
    /// It returns false if all ten tries fail, leaving the ref indices untouched.
    /// </summary>
    bool getAnchorsPointsForGarland(List<Vector2> candidateAnchorPoints, ref int anchor0Idx, ref int anchor1Idx)
    {
        if (candidateAnchorPoints.Count <= 2)
        {
            return false;
        }
        if (Vector2.Distance(candidateAnchorPoints.First(), candidateAnchorPoints.Last()) < constructionParams.garlandMinLength)
        {
            return false;
        }

        int endSearchAtIndex = candidateAnchorPoints.Count - 1;
        float cumulativeDistance = 0;
        // Finds the last start index that still leaves garlandMinLength of path behind it. For
        // example, with five points spaced 2 apart and a minimum of 5, the sums from the end are
        // 2, 4 and 6, so endSearchAtIndex becomes 1.
        for (int index = candidateAnchorPoints.Count - 2; 0 <= index; index--)
        {
            cumulativeDistance += Vector2.Distance(candidateAnchorPoints[index], candidateAnchorPoints[index + 1]);
            if (cumulativeDistance >= constructionParams.garlandMinLength)
            {
                endSearchAtIndex = index;
                break;
            }
        }

        bool success = false;
        for (int attempt = 0, attemptCount = 10; attempt < attemptCount; attempt++)
        {
            int index = UnityEngine.Random.Range(0, endSearchAtIndex + 1);
            // Integer Random.Range excludes its upper bound, so nextIndex lies in
            // index+1..Count-1. Path length is never shorter than the first-to-last distance, so
            // endSearchAtIndex is at most Count-2 and this range is never empty.
            int nextIndex = UnityEngine.Random.Range(index + 1, candidateAnchorPoints.Count);
            Vector2 p1 = candidateAnchorPoints[index];
            Vector2 p2 = candidateAnchorPoints[nextIndex];
            float distance = Vector2.Distance(p1, p2);
            float heightDiff = Mathf.Abs(p1.y - p2.y);
            if (distance >= constructionParams.garlandMinLength && distance <= constructionParams.garlandMaxLength &&
                heightDiff < constructionParams.garlandMaxHeightDiff)
            {
                anchor0Idx = index;
                anchor1Idx = nextIndex;
                success = true;
                break;
            }
        }

        return success;
    }

    public void ClearGhostPreviewOfZoneSelected() {
        // Clears the preview of the last selected zone, if there is one, passing the none ornament
        // type.
        zones_moods.LastSelected_zone?.ClearZoneGhostPreview(SignatureOrnament.OrnamentType.none);
    }

    /// <summary>
    /// Takes a random platform and shapes it between the two points ordered left to right, so the
    /// argument order doesn't matter.
    /// </summary>
    public OisterPlatform GeneratePlatformObject(Vector2 point1, Vector2 point2, bool usePlatformDefaultPadding = true)
    {
        OisterPlatform platform = signatures.platforms.extractRandom() as OisterPlatform;
        if (point1.x < point2.x)
        {
            platform.updateShape(point1, point2, usePlatformDefaultPadding);
        }
        else
        {
            platform.updateShape(point2, point1, usePlatformDefaultPadding);
        }
        
        // inject random serializable id to save it properly after materialization
        SaveMgr.SaveActive.injectSerializer(platform);
        return platform;
    }
    
    /// <summary>
    /// Uses the first ladder entry, puts it at ladderBottom and sets its top to the span to
    /// ladderTop plus 1.5 units of height; for example, bottom (0,0) and top (2,4) give a size of
    /// (2,5.5).
    /// </summary>
    public OisterLadder GenerateLadderObject(Vector2 ladderBottom, Vector2 ladderTop)
    {
        OisterLadder ladder = signatures.ladders.extractSpecific(0) as OisterLadder;
        float ladderLengthPadding = 1.5f;
        Vector3 spawnPos = ladderBottom;
        Vector2 ladderCustomSize = ladderTop - ladderBottom + Vector2.up * ladderLengthPadding;

        ladder.transform.position = spawnPos;
        ladder.VisualUtil.setNewTop(ladderCustomSize);
        
        // inject random serializable id to save it properly after materialization
        SaveMgr.SaveActive.injectSerializer(ladder);
        return ladder;
    }


    /// <summary>
    /// Creates a graph node at the buildable's position, keyed by the string hash of its serial uid
    /// (the same value getObjectIDHash returns), and adds it to navGraph.
    /// </summary>
    public ConstructionNavNode CreateBuildableRootNode(OisterBuildable buildable)
    {
        ConstructionNavNode node = new ConstructionNavNode(buildable.transform.position);
        // The as-cast is tested through Unity's object-to-bool conversion: buildings become floor
        // nodes, and every other buildable becomes a roof node.
        NodeItemType type = buildable as OisterBuilding ? NodeItemType.floor : NodeItemType.roof;
        node.AddItem(buildable.GetSerialUid().GetHashCode(), buildable.GetSerialUid(), type, true);
        navGraph.AddNode(node, false);
        return node;
    }
    
    /// <summary>
    /// True if the segment from a to b crosses any buildable's bounds or hits the Ground layer;
    /// platforms are not tested.
    /// </summary>
    public bool DoesLineOverlapsAnyItem(Vector3 a, Vector3 b)
    {
        foreach (OisterBuildable buildable in TinyFacebook.getGroup<OisterBuildable>())
        {
            if (CheckCollisionAgainstLine(buildable.AbsoluteBounds, a, b))
                return true;
        }
        Vector2 dir = b - a;
        if (Physics2D.Raycast(a, dir.normalized, dir.magnitude, LayerMask.GetMask("Ground")))
            return true;
        return false;
    }

    public bool CheckCollisionAgainstLine(Bounds worldBounds, Vector3 a, Vector3 b)
    {
        float dist;
        Vector3 dir = b - a;
        bool result = worldBounds.IntersectRay(new Ray(a, dir.normalized), out dist);
        // Hit distance must be above zero and below the segment length, so bounds beyond b don't
        // count.
        return result && 0f < dist && dist < dir.magnitude;
    }

    /// <summary>
    /// Rotates the unit direction from a to b by 90 degrees counterclockwise.
    /// </summary>
    Vector2 GetNormal(Vector2 a, Vector2 b) => Vector2.Perpendicular((b - a).normalized);

    public float GetAbsoluteSlope(Vector2 a, Vector2 b) => Mathf.Abs(GetSignedSlope(a, b));

    /// <summary>
    /// Angle in degrees of the segment against the x axis, after flipping the direction to point
    /// right, so the result lies in [-90, 90] whatever the point order. For example, a (0,0) and b
    /// (-1,-1) flip to (0.707,0.707) and give 45, while b (1,-1) gives -45.
    /// </summary>
    public float GetSignedSlope(Vector2 a, Vector2 b)
    {
        Vector2 forward = (b - a).normalized;
        if (Vector2.Dot(Vector2.right, forward) < 0f)
        {
            forward = -forward;
        }
        return Mathf.Atan2(
            forward.y * Vector2.right.x - forward.x * Vector2.right.y,
            forward.x * Vector2.right.x + forward.y * Vector2.right.y) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// False while saved constructions are being restored; true once execRePlace has gone through
    /// all three meta types.
    /// </summary>
    bool _deserialize = false;
    public bool HasDeserialize => _deserialize;

    protected override void setupDelayed()
    {
        base.setupDelayed();
        _deserialize = false;
        StartCoroutine(execRePlace());
    }
    
    /// <summary>
    /// Each type waits for the previous one, so flowers and sculptures are placed only after the
    /// buildings are constructed.
    /// </summary>
    IEnumerator execRePlace()
    {
        yield return placeSaveBuilt(MetaType.building);
        yield return placeSaveBuilt(MetaType.flower);
        yield return placeSaveBuilt(MetaType.sculpture);
        _deserialize = true;
    }

    /// <summary>
    /// Starts placement for every saved signature at once, waits until each callback has removed
    /// its entry, then waits for each placed buildable to reach the constructed state. The ToArray
    /// copy lets callbacks remove from built during the loop. A placement that never calls back
    /// keeps this coroutine waiting.
    /// </summary>
    IEnumerator placeSaveBuilt(MetaType mt)
    {
        var built = GetBuilt(mt);
        if (built.Count <= 0)yield break;
        
        List<OisterBuildable> tmp = new List<OisterBuildable>();
        foreach (var b in built.ToArray())
        {
            StartCoroutine(OisterBuildable.execPlace(b.Identity, true,
                (o => {
                    tmp.Add(o);
                    built.Remove(b);
                })));
        }
        
        // Each callback adds to tmp as it removes from built, so tmp is non-empty once built is
        // empty.
        yield return new WaitUntil(() => built.Count <= 0 && tmp.Count > 0);
        
        foreach (var o in tmp)
        {
            yield return new WaitUntil(() => o.IsStateConstructed);
        }
    }

    /// <summary>
    /// Known and constructed signatures of the meta type; unlike GetAvailablesToBeBuilt, codex
    /// entries are included.
    /// </summary>
    protected List<SignatureBuildable> GetBuilt(MetaType mt)
    {
        var allPages = Encyclopedia.Instance.GetPagesOfMetaType(mt).ToList();
        var outRes = new List<SignatureBuildable>();
        for (var i = 0; i < allPages.Count; i++)
        {
            var sig = allPages[i].Signature as SignatureBuildable;
            if(sig == null)continue;
            if(!sig.IsKnown)continue;
            if(!sig.IsConstructed)continue;
            outRes.Add(sig);
        }
        return outRes;
    }
}

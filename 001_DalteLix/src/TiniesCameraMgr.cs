/*
 * Main game camera, published in the static eye. It exposes its view frame as a bounding box to
 * the octree and stream-crawler interfaces. build caches the bounds component, the camera and its
 * default culling mask. setupLate registers the camera as an octree viewer. getInFramePosition
 * computes the shift that moves an object's bounds back inside the frame.
 */
using UnityEngine;

public class TiniesCameraMgr : TiniesObject, iOctreeViewer, iOctreeCandidate, iStreamCrawler
{
    #region STATIC

    public static TiniesCameraMgr eye;
    
    #endregion
    
    [Header("to ref")]
    public Camera uCamera;

    public Cinemachine.CinemachineBrain Brain =>
        uCamera.GetComponent<Cinemachine.CinemachineBrain>();

    private int cameraDefaultCullingMask;

    private BoundingBoxBounds frameBounds;
    public MonoBehaviour getCrawlerOwner()
    {
        return this;
    }

    public override Transform getCrawlerPivot()
    {
        return uCamera.transform;
    }

    public bool isCrawling()
    {
        return true;
    }

    protected override void build()
    {
        base.build();

        eye = this;
        frameBounds = GetComponent<BoundingBoxBounds>();
        // Takes the camera from this GameObject, replacing whatever was assigned in the inspector.
        uCamera = GetComponent<Camera>();
        cameraDefaultCullingMask = uCamera.cullingMask;
    }

    protected override void setupLate()
    {
        base.setupLate();
        OctreeManager.instance?.subViewer(this);
    }

    public void onMapActivity(bool flag)
    {
        // A mask of 0 renders no layers while the map is active; false restores the mask captured
        // in build.
        uCamera.cullingMask = flag ? 0 : cameraDefaultCullingMask;
    }

    public Vector2 getInFramePosition(BoundingBoxBounds bbox)
    {
        Bounds objectBounds = bbox.bbWorld;
        Bounds frameBounds = uCamera.FrameToWorldBounds();
        Vector2 corrections = Vector2.zero;

        // The right edge is checked first and the left only when the right fits. An object wider
        // than the frame therefore gets only the right-edge correction. Example: frame max.x 10
        // and object max.x 12 give -2, a shift 2 units left.
        float diff = frameBounds.max.x - objectBounds.max.x;
        if (diff < 0f) corrections.x = diff;
        else
        {
            diff = objectBounds.min.x - frameBounds.min.x;
            if (diff < 0f) corrections.x = -diff;
        }

        diff = frameBounds.max.y - objectBounds.max.y;
        if (diff < 0f) corrections.y = diff;
        else
        {
            diff = objectBounds.min.y - frameBounds.min.y;
            if (diff < 0f) corrections.y = -diff;
        }

        return corrections;
    }

    public BoundingBox getBbox()
    {
        // Outside play mode build may not have run, so the component is fetched here.
        if (!Application.isPlaying) frameBounds = GetComponent<BoundingBoxBounds>();

        // The camera's current world frame is written into the bounds before they are returned, so
        // each call reflects the latest view.
        frameBounds.bbLocal = uCamera.FrameToWorldBounds();

        return frameBounds;
    }

    public float getSize()
    {
        return frameBounds.sizeHalf * 1.3f;
    }
}

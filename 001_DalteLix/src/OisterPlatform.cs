/*
 * A savable scaffold platform whose shape is a two-point sprite-shape spline rebuilt from left and
 * right end points. At build it caches the edge collider, a random instance id that is appended to
 * its serial id, and the gaps between the collider end points and its bounds. Materializing
 * registers it with TinyFacebook. For platforms that were not preexisting, dematerialize hands it
 * back to the scaffold factory's recycle and destroy goes through the factory. The save blob
 * stores both world end points, so deserialize can rebuild the spline.
 */
using fwp.industries;
using fwp.save;
using UnityEngine;
using UnityEngine.U2D;

public class OisterPlatform : OisterBase, iOisterScafold, iTiniesSavable
{
    /// <summary>
    /// The save payload for a platform: the world positions of the spline's two ends.
    /// </summary>
    [System.Serializable]
    public class OisterPlatformSaveData : TaveBlobBase
    {
        public SerializableVector2 leftPosition;
        public SerializableVector2 rightPosition;

        public OisterPlatformSaveData(iSaveSerializer serializer) : base(serializer) { }


        protected override string stringify()
        {
            return base.stringify() + $" anchors position: {leftPosition}, {rightPosition}";
        }

    }

    public SignatureScafold signature;

    private SpriteShapeController shapeController;
    
    private EdgeCollider2D uCollider;

    /// <summary>
    /// since platform can pop trigger during the game,
    /// their individuality is less important than the archetype
    /// hence some pooling are done on routine rather than instance factory.
    /// 
    /// in a way, an instance id - defined in editing - is preferred over
    /// an auto-generative factory number in play/runtime.
    /// </summary>
    private int instanceID;

    /// <summary>
    /// Horizontal gap between each collider end point and the collider bounds, measured at build;
    /// updateShape moves the ends inward by these amounts when padding is used.
    /// </summary>
    private float paddingLeft;
    private float paddingRight;

    private OisterPlatformSaveData save => SaveBlob as OisterPlatformSaveData;
    public override iTinyBlob createBlob()
    {
        return new OisterPlatformSaveData(this);
    }

    public Bounds WorldBounds()
    {
        return uCollider.bounds;
    }


    public string GetCandidateName()
    {
        return signature.IdentitySub;
    }

    public override string GetSerialUid()
    {
        return base.GetSerialUid() + "__" + instanceID;
    }
    public int getSerialUidHash()
    {
        return GetSerialUid().GetHashCode();    
    }

    public int getInstanceID()
    {
        return instanceID;
    }

    public void setInstanceID(int iid)
    {
        instanceID = iid;
    }
    protected override void build()
    {
        base.build();

        shapeController = GetComponent<SpriteShapeController>();
        // Random id from 0 to 999999998. It is part of GetSerialUid, so the save key varies per
        // instance unless setInstanceID replaces it.
        instanceID = Random.Range(0, 999999999);
        uCollider = GetComponent<EdgeCollider2D>();

        Bounds b = uCollider.bounds;

        // For example, bounds min x of 2 and a left end point at x 2.5 give a paddingLeft of 0.5.
        paddingLeft = getLeftEndPoint().x - b.min.x;
        paddingRight = b.max.x - getRightEndPoint().x;
    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        if (!Preexist)
        {
            FactoriesMgr.getFactory<FactoryScafold>().recycle(this);
        }
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        if (!Preexist)
        {
            FactoriesMgr.getFactory<FactoryScafold>().destroy(this);
        }
    }

    public SignatureRandomPool getSignature()
    {
        return signature;
    }

    public int getVariantIndex()
    {
        // Splits the serial id on runs of non-digits and parses the second piece; for example,
        // "a12b7__345" splits into "", "12", "7" and "345", giving 12. A failed parse leaves 0.
        string[] split = System.Text.RegularExpressions.Regex.Split(GetSerialUid(), @"\D+");
        int result = 0;
        int.TryParse(split[1], out result);
        return result;
    }

    public void updateShape(Vector2 leftEndPoint, Vector2 rightEndPoint, bool usePadding = true)
    {
        if (usePadding)
        {
            leftEndPoint.x += paddingLeft;
            rightEndPoint.x -= paddingRight;
        }


        // The transform sits on the left end and spline point 0 at the local origin, so spline
        // point 1 holds the right end as an offset.
        transform.position = leftEndPoint;

        shapeController.spline.SetPosition(0, Vector3.zero);
        shapeController.spline.SetTangentMode(0, ShapeTangentMode.Linear);

        
        Vector2 diff = rightEndPoint - leftEndPoint;
        // Ends closer than 0.01 keep the previous second point and only log a warning.
        if(diff.magnitude > 0.01f) {
            shapeController.spline.SetPosition(1, diff);
            shapeController.spline.SetTangentMode(1, ShapeTangentMode.Linear);
        }
        else
        {
            Debug.LogWarning("platform end points are too close", this);
        }
    }

    public Vector2 getLeftEndPoint()
    {
        return transform.TransformPoint(uCollider.points[0]);
    }
    public Vector2 getRightEndPoint()
    {
        return transform.TransformPoint(uCollider.points[uCollider.points.Length -1]);
    }

    public string getSUID()
    {
        return serial.GetSUIDBuffered();
    }

    public string setSUID(string suid)
    {
        return serial.overrideSUID(suid);
    }


    public override iSaveBlob serialize()
    {
        base.serialize();

        // The right end is rebuilt as the transform position plus spline point 1, matching the
        // layout updateShape writes.
        save.leftPosition = new SerializableVector2(transform.position);
        save.rightPosition = new SerializableVector2(transform.position + (Vector3) shapeController.spline.GetPosition(1));

        return save;
    }

    public override void deserialize(iSaveBlob blob)
    {
        base.deserialize(blob);

        // Restores both ends as saved; the saved positions already include the padding.
        updateShape(save.leftPosition.ToVector2(), save.rightPosition.ToVector2(), false);
    }



}

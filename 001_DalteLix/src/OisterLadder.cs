/*
 * A ladder whose bottom is its transform position and whose top is the bottom plus the second
 * point of its sprite-shape spline. It acts as an elevation source, with reachable height equal to
 * the top's y. Its save blob stores the bottom and the local top. Ladders not placed in the scene
 * get a random instance id appended to their serial UID, are returned to the scaffold factory on
 * dematerialize, and are destroyed through it on destroy. updateBounds fits the trigger box to the
 * visual height minus the preset padding.
 */
using System.Text.RegularExpressions;
using fwp.industries;
using fwp.industries.facebook;
using fwp.save;
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;

public class OisterLadder : OisterTriggerAreaFindable, IOisterElevationSupplier, iOisterScafold, iTiniesSavable
{
    /// <summary>
    /// Replaced on materialize by the object's tag when the tag parses as a FootstepSurfaces name;
    /// otherwise reset to WoodLadder.
    /// </summary>
    private FootstepSurfaces _footstepSurface = FootstepSurfaces.WoodLadder;
    [Tooltip("Transform contenant les barreaux de l'échelle")]
    public Transform barsContainer;
    [Header("preset")]
    public DataLadderPreset preset;

    UtilLadderVisual _visualUtil;

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public UtilLadderVisual VisualUtil
    {
        get
        {
            if (_visualUtil == null)
            {
                _visualUtil = new UtilLadderVisual(this);
            }
            return _visualUtil;
        }
    }

    /// <summary>
    /// Spline point 1 is added to the bottom, so a point at (0, 4) with the bottom at (2, 1) puts
    /// the top at (2, 5).
    /// </summary>
    public Vector3 top => bottom + shapeController.spline.GetPosition(1);
    public Vector3 bottom => transform.position;

    [Header("tools")]
    public bool regenerate;
    public bool randomizeSeed;
    public bool clearBars;

    [Header("solved")]
    public SpriteShapeController shapeController;
    public SignatureScafold signature;
    int instanceID;




    public override string GetSerialUid()
    {
        var preiid = serial.GetSUIDBuffered();
        // Scene-placed ladders keep the plain UID. Spawned ones get "__" plus the instance id,
        // e.g. "ladder_c3_r1__123456", so spawned copies of one preset usually differ.
        if (Preexist)
        {
            return preiid;
        }
        return preiid + "__" + instanceID;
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

    public SignatureRandomPool getSignature()
    {
        return signature;
    }

    public int getVariantIndex()
    {
        // ladder_c3_r1 : 3 is variant (column) — 1 is response (row)
        var serialUidSplit = Regex.Split(GetSerialUid(), "\\D+");
        // Splitting on runs of non-digits leaves an empty first element for a UID that starts with
        // letters. So "ladder_c3_r1" gives "", "3", "1", and index 1 is the variant 3; a failed
        // parse leaves 0.
        var spriteVariantIndexStr = serialUidSplit[1];
        var spriteVariantIndex = 0;
        int.TryParse(spriteVariantIndexStr, out spriteVariantIndex);
        return spriteVariantIndex;
    }

    protected override void build()
    {
        base.build();
        // Range with int bounds excludes the max, so ids run from 0 to 999999998.
        instanceID = UnityEngine.Random.Range(0, 999999999);
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if (!System.Enum.TryParse(gameObject.tag, out _footstepSurface))
        {
            _footstepSurface = FootstepSurfaces.WoodLadder;
        }
        TinyFacebook.sub<IOisterElevationSupplier>(this);
        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        // Only spawned ladders are unsubscribed and go back to the factory.
        if (!Preexist)
        {
            TinyFacebook.unsub(this);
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

    public string GetCandidateName()
    {
        if (signature == null)
        {
            return "custom_ladder";
        }
        return signature.IdentitySub;

    }

    public FootstepSurfaces GetFootstepSurface()
    {
        return _footstepSurface;
    }

    public float getVisualHeight()
    {
        // Length of the top-minus-bottom vector, so a slanted ladder is measured along its slope.
        return (top - bottom).magnitude;
    }

    public Vector2 BottomPosition => bottom;

    public Bounds Bounds
    {
        get
        {
            if (bbox == null)
            {
                Debug.LogError("ladder can't fetch bounds : no bbox", this);
            }
            return bbox.bbWorld;
        }
    }

    float IOisterElevationSupplier.ComputeReachableHeightFor(BrainBase brain)
    {
        // The top's y in world space, whatever the brain.
        return top.y;
    }

    void IOisterElevationSupplier.MakeFollowTargetAIToGoUp(KappaController aiController, Transform target)
    {
        // Hands the target to the controller's ladder-climbing state, then switches to that state.
        var state = aiController.GetStateOfType<MastaClimbLadderToTargetAI>();
        state.target = target;
        aiController.SetState(state, false);
    }

    public void updateBounds()
    {
        if (bbox is BoundingBoxRenders boundingBoxRender)
        {
            boundingBoxRender.refresh();
        }

        // Example: a 5-unit ladder with preset padding 0.25 top and 0.25 bottom gives height 4.5
        // and extents.y 2.25, which becomes 2.75 after the extra 0.5; the box transform is then
        // raised to 2.75. With a zero height, the box's current extents.y is used as the base.
        var extents = bbox.bbLocal.extents;
        var height = getVisualHeight();

        if (height > 0)
        {
            var padding = preset.paddingTop + preset.paddingBottom;
            height -= padding;

            extents.y = height * 0.5f;
        }

        extents.x = preset.boxWidth;
        extents.y += 0.5f;
        bbox.bbLocal.extents = extents;

        var localPosition = bbox.transform.localPosition;
        localPosition.y = extents.y;
        bbox.transform.localPosition = localPosition;
    }

    public string getSUID()
    {
        return serial.GetSUIDBuffered();
    }

    public string setSUID(string suid)
    {
        return serial.overrideSUID(suid);
    }

    OisterLadderSaveData save => SaveBlob as OisterLadderSaveData;

    public override iTinyBlob createBlob()
    {
        return new OisterLadderSaveData(this);
    }

    public override iSaveBlob serialize()
    {
        // The base call runs first; the ladder then writes its positions into the same blob it
        // returns.
        base.serialize();

        save.ladderBottom = new SerializableVector2((Vector2)transform.position);
        save.localtop = new SerializableVector2((Vector2)VisualUtil.topLocal);

        return save;
    }

    public override void deserialize(iSaveBlob blob)
    {
        base.deserialize(blob);
        // The bottom is restored in world coordinates and the top in local ones, matching what
        // serialize wrote.
        transform.position = save.ladderBottom.ToVector2();
        VisualUtil.setNewTop(save.localtop.ToVector2());
    }

    [Serializable]
    public class OisterLadderSaveData : TaveBlobBase
    {
        public SerializableVector2 ladderBottom;
        public SerializableVector2 localtop;

        public OisterLadderSaveData(iSaveSerializer serializer) : base(serializer)
        {
        }

        protected override string stringify()
        {
            return base.stringify()
                + " bottom:" + ladderBottom + ", top:" + localtop
                ;
        }
    }

    public enum BarsAlignment
    {
        TOP,
        CENTER,
        BOTTOM,
        JUSTIFY,
    }
}

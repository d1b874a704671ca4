/*
 * Carries tinies along a rope. Attaching spawns a randomly chosen zip prefab at the rope's first
 * spline point and snaps the tiny to it. Each update lets every zip advance itself, and a zip
 * whose update returns true is unsnapped, destroyed and removed.
 */
using UnityEngine;
using UnityEngine.U2D;
using System.Collections.Generic;

public class OisterZipline : OisterFindable
{
    public class ZiplineZipper
    {
        public BrainCritterTiny tiny;
        public float speed;
        public GameObject zipper;
    }

    [Header("zipline - refs")]
    public OisterZiplineZip[] zips;
    public Transform anchorOrigin;
    public Transform anchorDestination;
    [Tooltip("un facteur de vitesse gagné a chaque frame")]
    public float ziplineSpeedFactor = 2;

    [Header("zipline - logic")]
    public SpriteShapeController rope;
    public Vector2 startRopePoint => rope.spline.GetPosition(0);
    public Vector2 endRopePoint => rope.spline.GetPosition(1);
    /// <summary>
    /// Active zips, at most one per tiny.
    /// </summary>
    List<OisterZiplineZip> zippers = new List<OisterZiplineZip>();



    public bool hasZipper(BrainCritterTiny tiny)
    {
        return zipperIndex(tiny) > -1;
    }

    int zipperIndex(BrainCritterTiny tiny)
    {
        for (int i = 0; i < zippers.Count; i++)
        {
            if (zippers[i].tiny == tiny)
            {
                return i;
            }
        }

        return -1;
    }

    OisterZiplineZip fetchZip()
    {
        var rng = Random.Range(0, zips.Length);
        var prefabZip = zips[rng];
        return Instantiate(prefabZip).GetComponent<OisterZiplineZip>();
    }

    public void attachZip(BrainCritterTiny tiny)
    {
        // A tiny that already has a zip is ignored.
        if (!hasZipper(tiny))
        {
            var zipper = fetchZip();
            zipper.snap(tiny);
            zippers.Add(zipper);
            zipper.position = startRopePoint;
        }
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if (zippers.Count > 0)
        {
           for (int i = 0; i < zippers.Count; i++)
           {
              if (zippers[i].updateOnZipline(this))
              {
                releaseZip(i);
                // Stepping back keeps the element shifted into slot i by RemoveAt from being
                // skipped.
                i--;
              }
           }
        }
    }

    public void releaseZip(BrainCritterTiny tiny)
    {
        int idx = zipperIndex(tiny);
        releaseZip(idx);
    }

    void releaseZip(int idx)
    {
        // An index of -1, as for a tiny without a zip, does nothing.
        if (idx > -1)
        {
            zippers[idx].desnap();
            Destroy(zippers[idx].gameObject);
            zippers.RemoveAt(idx);
        }
    }
}

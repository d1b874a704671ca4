/*
 * Two context-menu actions copy the size of bndA or bndB into bbox.bbLocal and move bbox's
 * transform to that bounds' center.
 */
using UnityEngine;

public class TestSwapBounds : MonoBehaviour
{
    public Bounds bndA;
    public Bounds bndB;
    public BoundingBoxBounds bbox;

    [ContextMenu("set A")]
    protected void setA() {
        // Only size is copied into bbLocal; the position comes from the world-space transform on
        // the next line.
        bbox.bbLocal.size = bndA.size;
        bbox.transform.position = bndA.center;
    }

    [ContextMenu("set B")]
    protected void setB() {
        bbox.bbLocal.size = bndB.size;
        bbox.transform.position = bndB.center;
    }

}

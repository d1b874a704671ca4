/*
 * Wraps one scene object whose Animator and sprite-skin parts are switched on or off by distance
 * to a viewer. Both constructors record an owner and a pivot, then setup gathers SpriteSkin and
 * SpriteResolver components and the first child Animator under a transform. checkCircle measures
 * the 2D distance from the pivot and calls toggle, which writes the same flag to the Animator and
 * to every gathered part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D.Animation;

public class OctreeCandidate
{
    public Component owner;
    public Transform pivot = null;
    public Animator pivotAnimator;
    public MonoBehaviour[] renders;

    public int checkFrame = -1;
    public float lastDistance = 0;
    /// <summary>
    /// Distance is measured from the bounding box transform, while components are gathered under
    /// the behaviour's own transform.
    /// </summary>
    public OctreeCandidate(iOctreeCandidate candidate)
    {
        owner = candidate as Behaviour;
        pivot = candidate.getBbox().transform;
        setup(((Behaviour)candidate).transform);   
    }

    public OctreeCandidate(Transform carrier )
    {
        owner=carrier;
        pivot= carrier;
        setup( pivot );
    }

    void setup(Transform skinPivot)
    {
        fetckSkins(skinPivot);
        // An empty array becomes null, so toggle, cntActivity and isValid all handle "no parts"
        // through the same null check.
        if (renders.Length == 0) { renders = null; }

        pivotAnimator = skinPivot.GetComponentInChildren<Animator>();
    }
 
    public bool isValid()
    {
        // An Animator alone makes the candidate valid, and render parts are only checked when
        // there is no Animator.
        if (pivotAnimator != null) { return true; }
        if (renders == null) { return false; }
        if(renders.Length == 0) { return false; }
        if(renders[0] == null) { return false; }
        return true;
    }

    public bool isActive()
    {
        if (pivotAnimator != null) { return pivotAnimator.enabled; }
        return isValid() && renders[0].enabled;
    }


    void fetckSkins( Transform parent )
    {
        List<MonoBehaviour> touples =new List<MonoBehaviour>();
        touples.AddRange(parent.GetComponentsInChildren<SpriteSkin>());
        touples.AddRange(parent.GetComponentsInChildren<SpriteResolver>());
        renders = touples.ToArray();
        
        if (OctreeManager.verbose) Debug.Log(OctreeManager.getStamp(parent) + " found x" + renders.Length + " render parts");

    }

    public void checkCircle(Vector2 viewPosition,float size)
    {
        if (pivot == null) return;
        float cd = size;
        Vector2 d = pivot.position;

        lastDistance = Vector2.Distance(viewPosition, d);

        // The comparison is strict: with the view at (0,0) and the pivot at (3,4), the distance is
        // 5, so a size of 6 enables the candidate and a size of 5 disables it.
        if ( lastDistance  < cd)
        {
            toggle(true);
            Debug.DrawLine(d, viewPosition, Color.green);
        } else
        {
            toggle(false);
            Debug.DrawLine(d, viewPosition, Color.red);
        }
    }


    public void toggle(bool flag)
    {

        if(pivotAnimator != null) 
        { 
            pivotAnimator.enabled = flag;
        }

        if (renders != null) {

            if (renders[0] == null) { Debug.LogWarning("null default render ? " + owner, owner); return; }
            // toggle switches all parts together, so the first part's state stands for the rest
            // and the loop is skipped when nothing would change.
            if (renders[0].enabled == flag) { return; }

            for ( int i =0; i < renders.Length; i++)
            {
                renders[i].enabled = flag;
            }
        }
    }

    public int cntActivity()
    {
        if(renders == null) return 0;  
        if(!renders[0].enabled) return 0;
        return renders.Length;
    }

}

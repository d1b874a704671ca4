/*
 * Bundles the inputs and reusable buffers for 2D raycasts from several origins: origin points,
 * direction, distance, a contact filter, a fixed-size hit array, and result lists. The hit array
 * and the result lists share one capacity.
 */
using System.Collections.Generic;
using UnityEngine;

public struct RaycastParameters
{
    /// <summary>
    /// A default(RaycastParameters) leaves the buffers and lists null, so this constructor is the
    /// way to get usable storage.
    /// </summary>
    public RaycastParameters(int maxOverlappingColliders)
    {
        originPoints = null;
        direction = Vector2.zero;
        distance = 0;
        filter = new ContactFilter2D();
        tmpHits = new RaycastHit2D[maxOverlappingColliders];
        this.result = new RaycastResult(maxOverlappingColliders);
    }

    public Vector2[] originPoints;
    public Vector2 direction;
    public float distance;
    public ContactFilter2D filter;
    public RaycastHit2D[] tmpHits;

    public struct RaycastResult
    {
        public List<RaycastHit2D> hits {get; private set;}
        public List<Collider2D> colliders {get; private set;}
        
        public RaycastResult(int maxOverlappingColliders)
        {
            // The lists are pre-sized to the same capacity as the hit array; they can still grow
            // past it.
            hits = new List<RaycastHit2D>(maxOverlappingColliders);
            colliders = new List<Collider2D>(maxOverlappingColliders);
        }

        /// <summary>
        /// Clear empties both lists but keeps their capacity, so the result can be reused.
        /// </summary>
        public void Clear()
        {
            hits.Clear();
            colliders.Clear();
        }
    }

    public RaycastResult result;
}

/*
 * Base for a village zone area that owns a sprite-shape renderer and a polygon collider. build
 * takes either component from the same GameObject when none is assigned, and subclasses decide
 * whether the zone is unlocked.
 */
using UnityEngine.U2D;
using UnityEngine;

public abstract class VillageZoneAtom : TiniesAtom
{
    [SerializeField] private SpriteShapeRenderer sshapeRenderer;
    [SerializeField] private PolygonCollider2D pCollider;

    public abstract bool IsUnlocked();

    protected override void build()
    {
        base.build();
        if (sshapeRenderer == null) {
            sshapeRenderer = GetComponent<SpriteShapeRenderer>();
        }
        if (pCollider == null) {
            pCollider = GetComponent<PolygonCollider2D>();
        }
    }

    /// <summary>
    /// The polygon collider is exposed as a Collider2D, which VillageMoods uses for point-in-zone
    /// tests.
    /// </summary>
    public Collider2D getCollider() => pCollider;

    [ContextMenu("is unlocked ?")]
    private void cmIsUnlocked()
    {
        // This context-menu check logs the subclass's unlock answer, with this component as the
        // context.
        Debug.LogWarning($"{getStamp()}   debug : is unlocked ? {IsUnlocked()}", this);
    }
}

/*
 * Reads bounds from a SpriteShapeController by trying its polygon collider, then its renderer,
 * then its edge collider, and returns the first with nonzero extents. Any other component logs a
 * warning and returns an empty Bounds, which the base limits search skips.
 */
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// for terrain mimick most appearances sprite collider matches
/// </summary>
public class BoundingBoxSpriteShapes : BoundingBoxRenders
{
	protected override Bounds extractCandidateSysBounds( Component candidate )
	{
		var spriteShapeCtlr = candidate as SpriteShapeController;
		if (spriteShapeCtlr != null)
		{
			Bounds b;
			if (spriteShapeCtlr.polygonCollider)
			{
				b = spriteShapeCtlr.polygonCollider.bounds;
				if(b.extents.sqrMagnitude!=0)
					return spriteShapeCtlr.polygonCollider.bounds;
			}

			if (spriteShapeCtlr.spriteShapeRenderer)
			{
				b = spriteShapeCtlr.spriteShapeRenderer.bounds;
				if(b.extents.sqrMagnitude!=0)
					return spriteShapeCtlr.spriteShapeRenderer.bounds;
			}

			if (spriteShapeCtlr.edgeCollider)
			{
				b = spriteShapeCtlr.edgeCollider.bounds;
				if(b.extents.sqrMagnitude!=0)
					return spriteShapeCtlr.edgeCollider.bounds;
			}
		}
		Debug.LogWarning("could not extract bounds for "+candidate, candidate);
		return default(Bounds);
	}
}

using UnityEngine;

/// <summary>
/// for terrain mimick most appearances sprite collider matches
/// </summary>
public class BoundingBoxSprites : BoundingBoxRenders
{
	protected override AppearanceLimbs createLimbs()
	{
		return new AppearanceLimbsSprites();
	}

	/// <summary>
	/// Only SpriteRenderer bounds are used here; other components give an empty box.
	/// </summary>
	protected override Bounds extractCandidateSysBounds( Component candidate )
	{
		var collider = candidate as SpriteRenderer;
		return collider == null ? default(Bounds) : collider.bounds;
	}
}

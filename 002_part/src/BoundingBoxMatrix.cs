/*
 * Rotated box that takes its angle from the transform's z rotation. RecParams is recomputed from
 * position, size and angle before each contains or ray test. Points are tested in the transform's
 * local space and rays against each of the four edges. Overlap reduces to whether the other box's
 * center lies inside this one.
 */
using System;
using UnityEngine;
using fwp.halpers;

public class BoundingBoxMatrix : BoundingBoxBounds
{
	/// <summary>
	/// Cached rotation state that stays valid only until the next solve.
	/// </summary>
	[Serializable]
	public struct RecParams
	{
		public float	angle;
		public float	sin;
		public float	cos;
		public float	cosW;
		public float	sinW;
		public float	sinH;
		public float	cosH;

		public Vector2 center;
		public Rect    localRect;

		public Vector2	tm, bm;
		public Vector2	bl;
		public Vector2	br;
		public Vector2	tl;
		public Vector2	tr;
		public float	h;

		/// <summary>
		/// tm and bm rotate the half-height vector, and the corners then add or subtract the
		/// rotated half width: angle 0, pos (0,0) and size (4,2) give tm (0,1), bm (0,-1), bl
		/// (-2,-1) and tr (2,1). Each solve also draws debug lines.
		/// </summary>
		public void solve( Vector2 pos, Vector2 size, float rotAngle )
		{
			center = pos;
			angle = rotAngle;

			localRect.width  = size.x;
			localRect.height = size.y;
			// localRect is centered on the origin so it can be compared with points taken relative
			// to the center.
			localRect.position = localRect.size * -.5f;

			sin = Mathf.Sin(angle);
			cos = Mathf.Cos(angle);
			cosW = size.x * .5f * cos;
			sinW = size.x * .5f * sin;
			cosH = size.y * .5f * cos;
			sinH = size.y * .5f * sin;

			bm    .x = pos.x + sinH;
			bm    .y = pos.y - cosH;
			tm    .x = pos.x - sinH;
			tm    .y = pos.y + cosH;
			Debug.DrawLine(	pos, tm, colorBoxSolve);
			Debug.DrawLine(	pos, bm, colorBoxSolve);
			bl    .x = bm.x - cosW;
			bl    .y = bm.y - sinW;
			tr    .x = tm.x + cosW;
			tr    .y = tm.y + sinW;
			br    .x = bm.x + cosW;
			br    .y = bm.y + sinW;
			tl    .x = tm.x - cosW;
			tl    .y = tm.y - sinW;
		}

		public bool contains( Transform tr, Vector2 wPoint )
		{
			// Inclusive test after mapping the point through the transform's world-to-local
			// matrix, which also removes scale.
			Matrix4x4 tm = tr.worldToLocalMatrix;
			Vector3 tp = tm.MultiplyPoint(wPoint);
			return tp.x >= localRect.xMin && tp.x <= localRect.xMax && tp.y >= localRect.yMin && tp.y <= localRect.yMax;
		}

		public bool contains( Vector2 wPoint )
		{
			// Uses the center and angle from the last solve and rotates the offset by minus the
			// angle: at 90 degrees the offset (0,2) becomes (2,0).
			Vector2 rp = wPoint;
			var rocksPostn = center;
			//translating the point according to the origin of rectangle
			rp-= rocksPostn;
			float _xcos = Mathf.Cos(-angle);
			float _xsin = Mathf.Sin(-angle);
			float rx = rp.x * _xcos - rp.y * _xsin;
			rp.y = rp.x * _xsin + rp.y * _xcos;
			rp.x = rx;
			if (rp.x >= localRect.xMin && rp.x <= localRect.xMax && rp.y >= localRect.yMin && rp.y <= localRect.yMax)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Converts eulerAngles.z from degrees to radians.
	/// </summary>
	public float            angle                { get { return transform.eulerAngles.z * Mathf.Deg2Rad; } }
	public Vector2          blLocal              { get { return position - localRec.size * .5f; } }
	public Vector2          trLocal              { get { return position + localRec.size * .5f; } }
	public RecParams        recParams            = new RecParams();

	private Rect			localRec;

	public Transform		debugTestPoint;

	public override bool contains( Vector2 wPosition )
	{
		// solve refreshes localRect before the test.
		recParams.solve( position, bbLocal.size, angle );
		return recParams.contains(transform, wPosition);
	}

	public override bool overlaps( BoundingBox other )
	{
		BoundingBoxBounds otherBounds = other as BoundingBoxBounds;
		if (otherBounds == null)
		{
			Debug.LogWarning("can't solve contains, other is not bounds ?", other);
			return false;
		}
		// Only the other box's center is tested, so a partial overlap whose center lies outside
		// returns false.
		Vector2 pt = otherBounds.position;
		return contains(pt);
	}

	public override bool intersectRay( Vector2 rayStart, Vector2 rayDir )
	{
		// The edges are tested in the order left, top, right, bottom; the first hit returns and
		// the intersection point is discarded.
		recParams.solve( position, bbLocal.size, angle );
		Vector2 ip = Vector2.zero;
		if (HalperMath.RayLineSegmentIntersection(rayStart, rayDir, recParams.bl, recParams.tl, ref ip))
		{
			return true;
		}

		if (HalperMath.RayLineSegmentIntersection(rayStart, rayDir, recParams.tl, recParams.tr, ref ip))
		{
			return true;
		}
		if (HalperMath.RayLineSegmentIntersection(rayStart, rayDir, recParams.tr, recParams.br, ref ip))
		{
			return true;
		}
		if (HalperMath.RayLineSegmentIntersection(rayStart, rayDir, recParams.bl, recParams.br, ref ip))
		{
			return true;
		}
		return false;
	}

	protected override void drawGizmos()
	{
		base.drawGizmos();

		if (debugTestPoint != null)
		{
			// Green when the test point is inside, red otherwise.
			Debug.DrawLine(transform.position, debugTestPoint.position, contains(debugTestPoint.position) ? Color.green : Color.red);
		}
	}
}

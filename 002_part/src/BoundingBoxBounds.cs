/*
 * Axis-aligned box whose local size lives in bbLocal, with a world Bounds rebuilt on demand around
 * the transform position. Size changes made through the width and height setters or setMinMax
 * notify the nearest iBoundingBoxHandler above this object through onResize. An overlap test is
 * handed to the rotated subclass when the other box is one. The remaining members are min/max
 * helpers and debug line drawing.
 */
using System;
using UnityEngine;

public class BoundingBoxBounds : BoundingBox, iBoundingBoxHandler
{
	public Bounds	bbLocal	= new Bounds( Vector3.zero, Vector2.one );

	private Bounds _bbWorld;

	/// <summary>
	/// Only the size comes from bbLocal and its center is ignored; z is forced to 0 so boxes at
	/// different depths still compare in the xy plane.
	/// </summary>
	public Bounds bbWorld
	{
		get
		{
			_bbWorld.size = bbLocal.size;
			Vector3 pos = transform.position;
			pos.z       = 0;
			_bbWorld.center = pos;
			return _bbWorld;
		}
	}

	/// <summary>
	/// The larger side: a 2 by 3 box gives 3.
	/// </summary>
	public float size {
		get { return Mathf.Max( bbLocal.size.x, bbLocal.size.y ); }
	}

	/// <summary>
	/// The search starts at the parent so that this component, itself a handler, is not found
	/// again; a root object notifies no one.
	/// </summary>
	public void     onResize() {
		if (transform.parent == null)
			return;
		transform.parent.GetComponentInParent<iBoundingBoxHandler>()?.onResize();
	}

	public Vector2 position { get { return transform.position; } }
	/// <summary>
	/// Each setter fires onResize on its own, so changing both axes notifies the handler twice.
	/// </summary>
	public override void setBoxSize( Vector2 size )
	{
		sizeWidth  = size.x;
		sizeHeight = size.y;
	}

	/// <summary>
	/// Copies only the size and leaves the position alone; copying from itself is skipped.
	/// </summary>
	public override void mimicBox(BoundingBox box)
	{
		if(box==this)return;

		setBoxSize(box.getBoxSize());
	}

	public override float getSizeMagnitude()
	{
		return Mathf.Max( bbLocal.size.x, bbLocal.size.y );
	}

	public override Vector2 getBoxSize()
	{
		return bbLocal.size;
	}
	public float sizeWidth
	{
		get	{ 	return bbLocal.size.x; 	}
		set{
			Vector2 sz = bbLocal.size;
			// An equal value returns early, so onResize fires only on a real change.
			if (sz.x == value)
				return;
			sz.x          = value;
			bbLocal.size  = sz;
			onResize     ();
		}
	}
	public float sizeHeight
	{
		get	{	return bbLocal.size.y;	}
		set{
			Vector2 sz = bbLocal.size;
			if (sz.y == value)
				return;
			sz.y          = value;
			bbLocal.size  = sz;
			onResize     ();
		}
	}

	public float	sizeHalf                  { get { return size * .5f; } }
	public float	height                  { get { return bbLocal.extents.y * 2; } }
	public float	width                   { get { return bbLocal.extents.x * 2; } }
	public Transform	pivot                   { get { return transform; } } // The position-center of the box


	public void         setMinMax( Vector2 min, Vector2 max )
	{
		// SetMinMax can move bbLocal.center, which bbWorld ignores, so only the resulting size
		// affects world tests.
		bbLocal.SetMinMax( min, max );
		onResize();
	}

	/// <summary>
	/// True only when the local center is away from the origin.
	/// </summary>
	public bool isValid()
	{ return bbLocal.center.sqrMagnitude != 0; }

	/// <summary>
	/// Center distance minus the larger side: a distance of 5 with size 3 gives 2.
	/// </summary>
	public float getOobMargin( BoundingBox other )
	{
		return	getDistance(other) - size;
	}

	public float getDistance( BoundingBox other )
	{
		return Vector2.Distance( other.transform.position, transform.position );
	}


	public bool overlaps( Transform owner, Bounds bnd )
	{
		// bnd is read as local to owner and shifted by the owner's position before the world test.
		bnd.center += owner.transform.position;
		return bbWorld.Intersects(bnd);
	}

	public override bool overlaps( BoundingBox other )
	{
		BoundingBoxMatrix otherMatrix = other as BoundingBoxMatrix;
		// A rotated box answers from its own side, testing whether this box's center lies inside
		// it.
		if (otherMatrix != null)
		{
			return otherMatrix.overlaps(this);
		}
		BoundingBoxBounds otherBounds = other as BoundingBoxBounds;
		return bbWorld.Intersects(otherBounds.bbWorld);
	}

	public override bool contains( Vector2 pt )
	{
		return bbWorld.Contains(pt);
	}

	public override bool intersectRay( Vector2 rayStart, Vector2 rayDir )
	{
		return bbWorld.IntersectRay(new Ray(rayStart, rayDir));
	}




	private Bounds solveMetaBounds( Bounds[] bndsCandidates )
	{
		// Resets bbLocal to an empty box at the origin, then grows min and max over every
		// candidate: (0,0)-(1,1) and (2,-1)-(3,0) give (0,-1)-(3,1). An empty array returns the
		// empty box.
		bbLocal.SetMinMax(Vector3.zero, Vector3.zero);
		if (bndsCandidates.Length == 0)
			return bbLocal;

		Vector3 min = Vector3.one  * Mathf.Infinity;
		Vector3 max = Vector3.one  * -Mathf.Infinity;
		Bounds  cmpBnd = default(Bounds);
		for (int i = 0; i < bndsCandidates.Length; i++)
		{
			cmpBnd = bndsCandidates[i];
			min    = compareMinMax( min, cmpBnd.min, true );
			max    = compareMinMax( max, cmpBnd.max );
		}

		cmpBnd.SetMinMax(min, max);
	
		bbLocal.SetMinMax(min, max);
		return bbLocal;
	}


	public float getHalfHeight()
	{
		return bbLocal.extents.y;
	}

	/// <summary>
	/// Takes the componentwise Min when checkMin is set, otherwise the componentwise Max.
	/// </summary>
	public static Vector3 compareMinMax( Vector3 a, Vector3 b, bool checkMin = false )
	{
		if (checkMin)
		{
			a.x = Mathf.Min( a.x, b.x );
			a.y = Mathf.Min( a.y, b.y );
			a.z = Mathf.Min( a.z, b.z );
		}
		else
		{
			a.x = Mathf.Max( a.x, b.x );
			a.y = Mathf.Max( a.y, b.y );
			a.z = Mathf.Max( a.z, b.z );
		}
		return a;
	}

	public override void drawSelected()
	{
		base.drawSelected();
		drawBounds();
	}

	protected virtual void drawBounds()
	{
		Color diagoColor = Color.cyan;
		Color bordColor = Color.white;
		editorDebugDrawBounds( bbWorld, diagoColor, bordColor );
	}
	/// <summary>
	/// Corners come from min plus twice the extents. A zero duration uses the DrawLine overload
	/// without a duration, and the diagonal is drawn opaque with the default duration.
	/// </summary>
	public static void editorDebugDrawBounds( Bounds wbnd, Color colDiago, Color colBorders, float duration = .0f )
	{
		colDiago.a = 1;
		Debug.DrawLine(wbnd.min, wbnd.max, colDiago);

		Vector3 bl = wbnd.min;
		Vector3 tr = wbnd.max;
		Vector3 tl = wbnd.min + Vector3.up    * wbnd.extents.y * 2;
		Vector3 br = wbnd.min + Vector3.right * wbnd.extents.x * 2;

		if (duration != 0)
		{
			Debug.DrawLine(	bl, br, colBorders,duration);
			Debug.DrawLine(	bl, tl, colBorders,duration);
			Debug.DrawLine(	tl, tr, colBorders,duration);
			Debug.DrawLine(	tr, br, colBorders,duration);
		}
		else
		{
			Debug.DrawLine(	bl, br, colBorders);
			Debug.DrawLine(	bl, tl, colBorders);
			Debug.DrawLine(	tl, tr, colBorders);
			Debug.DrawLine(	tr, br, colBorders);
		}
	}

	/// <summary>
	/// Draws the four edges between the given corners in yellow, so rotated corners work as well.
	/// </summary>
	public static void editorDrawBounds( Vector2 bl, Vector2 tr, Vector2 tl, Vector2 br )
	{
		Color color = Color.yellow;
		Debug.DrawLine(		bl, br, color );
		Debug.DrawLine(		bl, tl, color );
		Debug.DrawLine(		tl, tr, color );
		Debug.DrawLine(		tr, br, color );
	}
}

/*
 * Abstract base for 2D boxes centered on the transform position. Subclasses supply size,
 * containment, overlap and ray tests, and the base derives world top and bottom edges and vertical
 * refitting from the size they report. Static fields hold the shared debug colors and the verbose
 * switch that gates log.
 */
using UnityEngine;

public abstract class BoundingBox : MonoBehaviour
{
	public static bool verbose = false;
	public static Color colorBoxDynamic = ColorExtensions.ColorRGB255( 0xff, 63, 5 );
	public static Color colorBoxStatic = ColorExtensions.ColorRGB255( 0xff, 100, 5 );
	public static Color colorBoxSolve = ColorExtensions.ColorRGB255( 0xff, 0, 0 );

	public const string TAG_IGNORE_BOUNDS = "ignoreBounds";

	[SerializeField, ReadOnly]
	private bool _usable = true;

	public bool isUsable() { return _usable; }
	public void setUsable(bool flag) { _usable = flag; }



	public abstract bool	contains( Vector2 wPosition );
	public abstract void	setBoxSize( Vector2 size );
	public abstract bool	overlaps( BoundingBox other );
	public abstract bool	intersectRay( Vector2 rayStart, Vector2 rayDir );
	public abstract float	getSizeMagnitude();
	public abstract Vector2	getBoxSize();
	public abstract void	mimicBox( BoundingBox box );

	/// <summary>
	/// World edges assume the box is centered on the transform: y 10 with height 4 gives top 12 and
	/// bottom 8.
	/// </summary>
	public float	wTop                  { get { return transform.position.y + getBoxSize().y * .5f; } }
	public float	wBot                  { get { return transform.position.y - getBoxSize().y * .5f; } }
	public Vector2	center                { get { return transform.position; } }
	/// <summary>
	/// Keeps width and x, sets the height to top minus bottom and recenters y between the two: top
	/// 5 and bottom 1 give height 4 at y 3.
	/// </summary>
	public void     containsY( float top, float bottom )
	{
		Vector2 sz = getBoxSize();
		sz.y = top - bottom;
		setBoxSize(sz);

		Vector2 pos = transform.position;
		pos.y = bottom + (top-bottom) * .5f;
		transform.position = pos;
	}

	protected virtual void validate()
	{ }
	protected virtual void drawGizmos()
	{ }
	public virtual void drawSelected()
	{ }
	protected void    log( string ct )
	{
		if (verbose)
			Debug.Log(ct, this);
	}
}

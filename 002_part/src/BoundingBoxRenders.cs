/*
 * Abstract box that fits itself around the components an AppearanceLimbs object collects under a
 * pivot. A reevaluation builds the limbs if needed and asks them to fetch candidates. It then
 * records, for each side, the component that reaches farthest and merges those components' bounds.
 * Finally it moves the transform to the merged center and keeps bbLocal centered at zero.
 * Subclasses choose which bounds a component yields by overriding extractCandidateSysBounds, which
 * by default reads a Collider2D.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// entry point for characters, terrain renders matching .. 
/// </summary>
public abstract class BoundingBoxRenders : BoundingBoxBounds
{
	[Tooltip("force une reevaluation de la bbox")]
	public	bool			ed_reevalBox;
	public Transform		renderPivot;// add all appearances under this pivot ..

	protected AppearanceLimbs limbs;

	/// <summary>
	/// The slots hold the components that reach farthest: 0 top, 1 bottom, 2 left, 3 right.
	/// </summary>
	public Component[] elementsLimits = new Component[4];

	protected virtual AppearanceLimbs createLimbs()
	{
		return new AppearanceLimbs();
	}

	private AppearanceLimbs getLimbs()
	{
		// Builds a new limbs object on each call, pivoted on renderPivot or on this transform when
		// it is unset.
		limbs = createLimbs();
		if (renderPivot != null)
		{
			limbs.setPivot( renderPivot, false);
		}
		else
		{
			limbs.setPivot( transform, false);
		}

		return limbs;
	}
	[ContextMenu("refresh")]
	public void refresh(){ reevalLocal(); }

	protected virtual void reevalLocal( bool force = false )
	{
		// The limbs step must run first because the limits pass reads the candidates it fetches.
		reevalLimbs(force);
		reevalWithLimits();
	}

	protected void reevalLimbs( bool force = false )
	{
		// Limbs are rebuilt only when missing or forced, and refresh passes no force.
		if (limbs==null||force)
		{
			limbs = getLimbs();
		}
		limbs.fetchCandidates();
		extractComponentsLimits();
	}

	private void reevalWithLimits()
	{
		if (elementsLimits == null)
			return;
		// An empty top slot is taken to mean that no limits were found.
		if (elementsLimits[0] == null)
			return;

		bbLocal.center = Vector3.zero;
		bbLocal.size   = Vector3.zero;
		// Null slots keep a default Bounds with zero extents, which reevalMinMax skips.
		Bounds[] candidateBnds = new Bounds[elementsLimits.Length];
		for (int i = 0; i < elementsLimits.Length; i++)
		{
			if(elementsLimits[i]==null)
				continue;

			Bounds candidateSysBounds = extractCandidateSysBounds(elementsLimits[i]);
			candidateBnds[i] = candidateSysBounds;
		}
		bbLocal = reevalMinMax(candidateBnds);
		// The transform moves to the merged world center and bbLocal is re-centered at zero,
		// because bbWorld places the box at the transform.
		transform.position = bbLocal.center;
		bbLocal.center = Vector3.zero;
	}

	protected Bounds[] getCandidatesBounds()
	{
		List<Bounds> bnds = new List<Bounds>();
		for (int i = 0; i < limbs.candidates.Count; i++)
		{
			Bounds candidateSysBounds = extractCandidateSysBounds(limbs.candidates[i]);
			// Bounds centered exactly on the world origin are dropped, including the empty
			// default.
			if (candidateSysBounds.center.sqrMagnitude != 0)
			{
				bnds.Add(candidateSysBounds);
			}
		}
		return bnds.ToArray();
	}

	private void extractComponentsLimits( )
	{
		var components = limbs.candidates;
		if (components == null)
			return;
		if(components.Count<=0)
			return;

		Vector3 _min = Vector3.one  * Mathf.Infinity;
		Vector3 _max = Vector3.one  * -Mathf.Infinity;
		foreach (var cmp in components)
		{
			if(cmp==null)continue;
			var candidateSysBounds = extractCandidateSysBounds(cmp);
			// Zero-extent bounds are skipped. One component can win several slots, and if no
			// candidate is valid the slots keep their earlier values.
			if (candidateSysBounds.extents.sqrMagnitude == 0)
			{
				Debug.LogWarning(cmp + " has no valid bounds ? ", cmp);
				Debug.Log(candidateSysBounds);
				continue;
			}

			// left
			if (candidateSysBounds.min.x < _min.x)
			{
				elementsLimits[2] = cmp;
				_min.x            = candidateSysBounds.min.x;
			}
			// bot
			if (candidateSysBounds.min.y < _min.y)
			{
				elementsLimits[1] = cmp;
				_min.y            = candidateSysBounds.min.y;
			}
			// rig
			if (candidateSysBounds.max.x > _max.x)
			{
				elementsLimits[3] = cmp;
				_max.x            = candidateSysBounds.max.x;
			}
			// top
			if (candidateSysBounds.max.y > _max.y)
			{
				elementsLimits[0] = cmp;
				_max.y            = candidateSysBounds.max.y;
			}
		}


	}

	private Bounds reevalMinMax( Bounds[] bnds )
	{
		Vector3 _min = Vector3.one  * Mathf.Infinity;
		Vector3 _max = Vector3.one  * -Mathf.Infinity;
		// z is pinned to 0, so the merged box has no depth. For example, x 0..2, y 0..1 merged
		// with x 1..4, y -1..0.5 gives min (0,-1,0) and max (4,1,0).
		_min.z = _max.z = .0f;
		foreach (Bounds candidateSysBounds in bnds)
		{
			if(candidateSysBounds.extents.sqrMagnitude==0)continue;
			Vector3 lft;
			Vector3 rgt ;
			Vector3 btt;
			Vector3 top;
			// left
			if(candidateSysBounds.min.x < _min.x)
			{
				lft = candidateSysBounds.min;
				_min.x = lft.x;
			}
			// bot
			if(candidateSysBounds.min.y < _min.y)
			{
				btt = candidateSysBounds.min;
				_min.y = btt.y;
			}
			// right
			if(candidateSysBounds.max.x > _max.x)
			{
				rgt = candidateSysBounds.max;
				_max.x = rgt.x;
			}
			// top
			if(candidateSysBounds.max.y > _max.y)
			{
				top =candidateSysBounds.max;
				_max.y = top.y;
			}
		}
		Bounds B = new Bounds();
		B.SetMinMax(_min, _max);
		return B;
	}
	protected Vector3 extractCandidatesCenter()
	{
		Vector3 center = Vector3.zero;
		int count = 0;

		// Every non-null candidate counts, even one whose bounds are empty at the origin; with no
		// candidates the result is zero.
		foreach (Component cand in limbs.candidates)
		{
			if (cand == null)
				continue;
			Bounds bnd = extractCandidateSysBounds(cand);
			center += bnd.center;
		    count++;
		}

		if (count == 0)
		{
			center = Vector3.zero;
		}
		else
		{
			center /= count;
		}

		return center;
	}

	protected virtual Bounds extractCandidateSysBounds( Component candidate )
	{
		// Components that are not colliders get an empty Bounds, which callers treat as invalid
		// through its zero extents.
		var col = candidate as Collider2D;
		return col == null ? default(Bounds) : col.bounds;
	}


	/// <summary>
	/// Logs each slot and draws its bounds for 3 seconds, plus a line from this transform to the
	/// slot's center for 1 second.
	/// </summary>
	[ContextMenu("log composition elements & draw")]
	protected void cmLogCompo()
	{
		edLogDrawElement(elementsLimits[0], "top");
		edLogDrawElement(elementsLimits[1], "bot");
		edLogDrawElement(elementsLimits[2], "lef");
		edLogDrawElement(elementsLimits[3], "rig");
	}
	private void edLogDrawElement(Component element, string label)
	{
		Debug.Log(label+" : "+element, element);
		Bounds b     = extractCandidateSysBounds( element );
		BoundingBoxBounds.editorDebugDrawBounds( b, Color.red, Color.black, 3 );
		Debug.DrawLine( transform.position, b.center, Color.white, 1 );
	}
}

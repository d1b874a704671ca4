/*
 * Marker attribute with no state; applying it is its only information.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
	public ReadOnlyAttribute()
	{

	}
}

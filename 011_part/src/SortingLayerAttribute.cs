/*
 * Stateless marker attribute; its constructor takes no arguments and sets nothing.
 */
using UnityEngine;

public class SortingLayerAttribute : PropertyAttribute
{
	public SortingLayerAttribute()
	{

	}
}

/*
 * Asset that holds one input's icons, one Sprite per ActionVerb.Style. GetIconByStyle scans the
 * styles in order and returns the first match, or logs an error and returns null when no style
 * matches.
 */
using System;
using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Inputs/+ inputs", order = 1)]
public class DataControllerInput : ScriptableObject {

	[Header("variations/styles")]
	[SerializeField]
	Couple[] styles;

	public virtual Sprite GetIconByStyle(ActionVerb.Style style)
	{
		foreach(var c in styles) {
			if(c.style == style)
				return c.icon;
		}

		Debug.LogError("[inte]\tNO STYLE " + style);
		return null;
	}

	[Serializable]
	public struct Couple
	{
		public ActionVerb.Style style;
		public Sprite icon;
	}
}

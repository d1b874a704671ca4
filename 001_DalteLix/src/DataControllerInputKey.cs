/*
 * Same style-to-icon lookup as DataControllerInput, on a TiniesScriptable: the first matching
 * style wins, and otherwise it logs and returns null.
 */
using UnityEngine;


public class DataControllerInputKey : TiniesScriptable
{
	public DataControllerInput.Couple[] styles;

	public UnityEngine.Sprite GetIconByStyle(ActionVerb.Style style)
	{
		foreach(var c in styles) {
			if(c.style == style)
				return c.icon;
		}

		UnityEngine.Debug.LogError("[inte]\tNO STYLE " + style);
		return null;
	}
}

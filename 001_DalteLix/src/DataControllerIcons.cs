/*
 * Gamepad icon table that adds one extra input, ui_arrow, whose styled icon getIconCardinal
 * returns.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Inputs/+ controller", order = 1)]
public class DataControllerIcons : DataControllerBlueprint
{
	[SerializeField]
	DataControllerInput ui_arrow;

	public Sprite getIconCardinal(ActionVerb.Style style) {
		return ui_arrow.GetIconByStyle(style);
	}
}

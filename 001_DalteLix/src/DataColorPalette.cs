/*
 * An asset holding a plain array of colors, with no logic of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/UI/ColorPalette", order = 1)]
public class DataColorPalette : ScriptableObject
{
	public Color[] colors;
}

/*
 * Ladder preset: an optional bar sprite list, rotation and margin limits for bar generation, and
 * padding, box width, bar spacing and alignment, which defaults to centered.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Presets/+ ladder preset", order = 1)]
public class DataLadderPreset : TiniesScriptable
{
	[Header("globals")]
	[Tooltip("Liste de sprites pour les barreaux de l'�chelle. Peut �tre vide, il n'y aura alors pas de barreaux.")]
	public DataSpriteList barSprites;

	[Header("generation parameters")]
	[Tooltip("Rotation maximale des barreaux (en degr�s, positif ou n�gatif, par rapport � l'horizontale)")]
	public float maxBarRotation;
	[Tooltip("Marge en haut et en bas o� l'on ne veut pas qu'il y ait de barreaux")]
	public float barMargin;

	[Header("parameters")]
	public float paddingBottom = 0.2f;
	public float paddingTop = 0.2f;
	public float boxWidth = 0.5f;
	[Tooltip("Espacement entre les barreaux")]
	public float barSpacing = 1.0f;
	[Tooltip("Alignement des barreaux")]
	public UtilLadderVisual.BarsAlignment alignment = UtilLadderVisual.BarsAlignment.CENTER;
}

/*
 * An asset that stores one Phyla instance, chosen by subclass in the inspector. Copy returns
 * express.Clone() rather than the stored instance itself.
 */
using UnityEngine;

using DalteLix.Phyla;

[CreateAssetMenu(menuName = "Lanravex/+ preset.phyla")]
public class PresetPhyla : ScriptableObject
{
	[SerializeField]
	[SerializeReference]
	[SubclassSelector]
	private Phyla express;

	public Phyla Copy()
	{
		return express.Clone();
	}

}

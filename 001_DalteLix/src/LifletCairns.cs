/*
 * A liflet asset that injects each listed cairn signature into the global cartographer with the
 * carto and obs flags. It does nothing when no cartographer instance exists.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Liflets/+cairns", order = 1)]
public class LifletCairns : TiniesScriptable
{
	public bool carto;
	public bool obs;
	public SignatureCairn[] cairns;

	public void apply()
	{
		foreach (var cns in cairns)
			GlobalCartographer.Instance?.injectCairn(cns, carto, obs);
	}

}

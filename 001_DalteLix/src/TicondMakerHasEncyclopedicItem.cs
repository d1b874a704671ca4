/*
 * Builds a condition on owning one encyclopedia item, looked up in the library by signMeta and
 * signSub. When nothing matches, it warns and returns the condition with no signature set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerHasEncyclopedicItem : FsmStateTicondAction
{
	[Header("fetch by meta/sub")]
	public MetaType signMeta;
	public string signSub;

	protected override Ticond CreateTicond()
	{
		TicondHasEncyclopedicItem ret = new TicondHasEncyclopedicItem();

		SignatureEncyclopedia sign = GuardianData.Instance.library.getSignature(signMeta, signSub);

		if (sign == null)
			Debug.LogWarning("no signature @ " + signMeta + "/" + signSub);
		else
			ret.signature = sign;

		return ret;
	}
}

/*
 * Builds a condition on owning the listed encyclopedia signatures, with the OR flag passed through
 * unchanged.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerHasEncyclopedicItems : FsmStateTicondAction
{
	public SignatureEncyclopedia[] signatures;
	public bool OR;

	protected override Ticond CreateTicond()
	{
		return new TicondHasEncyclopedicItems()
		{
			signatures = signatures,
			OR = OR
		};
	}

}

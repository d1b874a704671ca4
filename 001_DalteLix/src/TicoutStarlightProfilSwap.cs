using UnityEngine;
using DalteLix.Tico;

/// <summary>
/// Swaps the Starlight profile; this step never invokes onDone.
/// </summary>
[System.Serializable]
public class TicoutStarlightProfilSwap : Ticout 
{
	public DataStarlightProfil profil;
	public override void Execute(System.Action onDone) 
	{
		Starlight.mgr.swapProfil(profil);
	}
}

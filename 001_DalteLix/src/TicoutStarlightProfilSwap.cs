using UnityEngine;
using DalteLix.Tico;

/// <summary>
/// Swaps the Starlight profile.
/// </summary>
[System.Serializable]
public class TicoutStarlightProfilSwap : Ticout 
{
	public DataStarlightProfil profil;
	public override void Execute(System.Action onDone) 
	{
		Starlight.mgr.swapProfil(profil);
		onDone?.Invoke();
	}
}

/*
 * Ticout that sets the chosen biome and its state on the FmodWrapper music. It also marks the
 * change by setting the "biome_change_by_foot" global parameter to 1.
 */
using static FmodWrapper;
using HutongGames.PlayMaker;
using System;
using DalteLix.Tico;
using static SdStatics;

[Serializable]
public class TicoutFMODMusic : Ticout
{

    public FMODBiome biomeName;

    public FMODBiomeState biomeState;

    [Tooltip("force music to play this biome")]
    public bool forceBiomeOverride;

    public override void Execute(Action onDone)
    {
        MusicParams pars = new MusicParams
        {
            biomeName = biomeName,
            biomeState = biomeState,
        };
        Wrapper.SetGlobalParameter("biome_change_by_foot", 1f);

        // With the override on, the biome is entered before its phase is set.
        if (forceBiomeOverride)
            FmodWrapper.Wrapper.Biomes.onEnterBiome(biomeName);
        FmodWrapper.Wrapper.Biomes.setBiomePhase(pars);
        onDone?.Invoke();
    }
}

/*
 * Ticout that reports entering the chosen biome to the FmodWrapper biome handler, then completes
 * at once.
 */
using System;
using DalteLix.Tico;
using static SdStatics;

[Serializable]
public class TicoutFMODBiomeFrontiere : Ticout
{

    public FMODBiome biomeName;

    public override void Execute(Action onDone)
    {
        FmodWrapper.Wrapper.Biomes.onEnterBiome(biomeName);
        onDone?.Invoke();
    }
}

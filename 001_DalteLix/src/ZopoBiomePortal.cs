/*
 * Reports audio biome changes on crossings: crossing in enters biomeIn and crossing out enters
 * biomeOut, each after the base handling.
 */
using UnityEngine;
using static FmodWrapper;

public class ZopoBiomePortal : ZonePortalInvert
{
    [SerializeField] SdStatics.FMODBiome biomeIn;
    [SerializeField] SdStatics.FMODBiome biomeOut;

    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        base.reactCrossIn(crosser);
        Wrapper.Biomes.onEnterBiome(biomeIn);
    }
    protected override void reactCrossOut(iZoneCrosser crosser)
    {
        base.reactCrossOut(crosser);
        Wrapper.Biomes.onEnterBiome(biomeOut);
    }
}

/*
 * PlayMaker action that sets biome_change_by_foot to 1 and, when forceBiomeOverride is set, first
 * enters the chosen biome. It then applies the biome name and state as the music phase and
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;

[ActionCategory( "FMOD" )]
[Tooltip( "set biome name / state now" )]
public class FSMMusicState : FsmStateAction
{
    public SdStatics.FMODBiome biomeName;
    public SdStatics.FMODBiomeState biomeState;
    public bool forceBiomeOverride;

    public override void OnEnter()
    {
        base.OnEnter();

        FmodWrapper.MusicParams mparms = new FmodWrapper.MusicParams();
        mparms.biomeName = biomeName;
        mparms.biomeState = biomeState;

        FmodWrapper.Wrapper.SetGlobalParameter( "biome_change_by_foot", 1f );

        if( forceBiomeOverride ) FmodWrapper.Wrapper.Biomes.onEnterBiome( biomeName );

        FmodWrapper.Wrapper.Biomes.setBiomePhase( mparms );
        Finish();
    }
}

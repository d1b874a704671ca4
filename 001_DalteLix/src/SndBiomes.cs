/*
 * Keeps the music biome state as one BiomeAssoc per FMODBiome value, each holding its phase. The
 * state is saved as a blob and pushed to FMOD global parameters through FmodWrapper. Entering a
 * biome, by connector or by enum, records it as active and sends both the biome and its stored
 * phase. setBiomePhase updates a biome's stored phase but sends it to FMOD only when that biome is
 * active. The list must stay aligned with the enum, so it is rebuilt with every phase at intro
 * whenever its count differs.
 */
using fwp.save;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// biome management
/// </summary>
[System.Serializable]
public class SndBiomes : iTinyBlob
{
    /// <summary>
    /// Serial id returned by GetSerialUid to identify this blob in the save.
    /// </summary>
    public const string sndBiomeSuid = "snd#BGM"  ;

    // OBS : deserialization with sirenix fails when asking list rather than actual list class
    [SerializeField] public System.Collections.Generic.List<BiomeAssoc> biomes = new System.Collections.Generic.List<BiomeAssoc>();

    [System.Serializable]
    public class BiomeAssoc
    {
        public SdStatics.FMODBiome biome;
        public SdStatics.FMODBiomeState phase;

        public bool isBiome(SdStatics.FMODBiome o) => biome == o;

        public override string ToString()
        {
            return biome.ToString() + " > " + phase.ToString();
        }
    }

    private SdStatics.FMODBiome active;
    /// <summary>
    /// Number of enum values. It is compared with biomes.Count to detect a saved list that no
    /// longer matches the enum.
    /// </summary>
    public int CountBiomes => System.Enum.GetValues(typeof(SdStatics.FMODBiome)).Length;

    public FMODUnity.StudioEventEmitter musicEmitter => FmodWrapper.Wrapper.musicEmitter;
    public FmodTrackerGlobalParameter mute_music => FmodWrapper.Wrapper.mute_music;
    public FmodTrackerGlobalParameter fmBiomes => FmodWrapper.Wrapper.fmBiomes;
    public FmodTrackerGlobalParameter fmBiomePhases => FmodWrapper.Wrapper.fmBiomePhases;

    public int getBiomeIndex(string biomeName)
    {
        // Matches by substring on the lower-cased enum name, and the first hit wins. It returns -1
        // when nothing matches. playBiome and setBiomePhase index biomes directly with the result.
        for (int i=0; i<biomes.Count; i++)
        {
            if (biomes[i].biome.ToString().ToLower().Contains(biomeName))
            {
                return i;
            }
        }
        return -1;
    }

    public SndBiomes()
    {
        // Starts from a full default list, then registers with the active save, if any, so the
        // save can fill the blob.
        resetData();
        SaveMgr.SaveActive?.injectBlob(this);
    }

    public string GetSerialUid()
    {
        return sndBiomeSuid;
    }

    public void mute(bool mute)
    {
        // The global mute parameter takes 1 for muted and 0 for audible.
        mute_music.setValue( mute ? 1 : 0 );
    }

    /// <summary>
    /// active action to select music (and adaptative) biome
    /// </summary>
    /// <param name="conn"></param>
    public void onEnterBiome(InfoConnector conn)
    {
        // Only region destinations resolve to a sound biome. Any other destination logs a warning
        // in the editor or an error in builds and leaves the music unchanged.
        if (!BiomeHandle.isRegionMiome(conn.Destination))
        {
            if (Application.isEditor)
                Debug.LogWarning($"can't solve sound biome in non-regions scenes : {conn.Destination}");
            else
                Debug.LogError($"can't solve sound biome for non-regions destination ? {conn.Destination}");
            return;
        }
        MiomesStreamer.getMiomeHandleByMiomeUid(conn.Destination);
        // The biome comes from the connector's Biome string, falling back to prologue.
        var biome = getSdBiomeFromConnector(conn);
        onEnterBiome(biome);
    }
    public void onEnterBiome(SdStatics.FMODBiome biome)
    {
        playBiome(biome);
    }

    /// <summary>
    /// select track phase based on the state of the region
    /// </summary>
    private void playBiome(SdStatics.FMODBiome biome)
    {
        // Without a music emitter nothing is recorded, so active keeps the previous biome.
        if (musicEmitter == null)
        {
            return;
        }
        // active must be set before setBiomePhase runs so that its active check passes and the
        // stored phase is sent.
        active = biome;
        var b = biomes[ getBiomeIndex(biome.ToString()) ];
        fmBiomes.setValue( biome.ToString() );
        setBiomePhase( b.biome, b.phase );

        DebugFmod.logEmitterEvent($"biome:[{biome}] phase:[{b.phase}]", musicEmitter);
    }

    public void setBiomePhase(FmodWrapper.MusicParams param)
    {
        setBiomePhase(param.biomeName, param.biomeState);
    }

    /// <summary>
    /// update phase of the SPECIFIED biome
    /// </summary>
    /// <param name="biome"></param>
    /// <param name="phase"></param>
    private void setBiomePhase(SdStatics.FMODBiome biome, SdStatics.FMODBiomeState phase)
    {
        // The requested phase goes through checkOverridePhase first, so a forced phase can replace
        // what the caller asked for.
        var b = biomes[getBiomeIndex(biome.ToString())];
        b.phase = checkOverridePhase(biome, phase);
        // BiomeAssoc is a class, so b is the list entry itself and the stored phase changes in
        // place. Only the active biome's phase reaches FMOD; the others keep theirs until they are
        // entered.
        if (b.isBiome(active))
        {
            // on ligne implique que la region est actuellement en cours
            fmBiomePhases.setValue(b.phase.ToString());
            DebugFmod.logEmitterEvent($"biome:[{biome}] phase:[{b.phase}]", musicEmitter);
        }
    }

    private SdStatics.FMODBiomeState checkOverridePhase(SdStatics.FMODBiome biome, SdStatics.FMODBiomeState phase)
    {
        // With no gameplay features instance, the requested phase passes through unchanged.
        if (GlobalGameplayFeatures.Instance==null) return phase;

        // For example, desert is forced to phase_1 once the miner power is unlocked, whatever
        // phase was requested. Canopy is forced to phase_2 once the grappler power is unlocked.
        // Every other biome keeps the requested phase.
        switch (biome)
        {
            // desert is unlocked with miner, and will always be unlocked afterwards
            case SdStatics.FMODBiome.desert:
                if (GlobalGameplayFeatures.Instance.featsJobs.isUnlock(GameplayFeaturePower.powerMiner))
                    phase = SdStatics.FMODBiomeState.phase_1;
                break;
            // canopy is unlocked with grappler, and will always be unlocked afterwards
            case SdStatics.FMODBiome.canopy:
                if (GlobalGameplayFeatures.Instance.featsJobs.isUnlock(GameplayFeaturePower.powerGrappler))
                    phase = SdStatics.FMODBiomeState.phase_2;
                break;
        }
        return phase;
    }

    public void debugData()
    {
        // Rebuilding on a count mismatch discards every stored phase.
        if (biomes.Count != CountBiomes)
            resetData();
    }

    public void reactDeserialization()
    {
        // A save written with a different number of biomes is replaced by fresh intro phases.
        if (biomes.Count != CountBiomes)
            resetData();
    }

    public void resetData()
    {
        biomes.Clear();
        string[] enumNames = System.Enum.GetNames(typeof(SdStatics.FMODBiome));
        // Each index from 0 to n-1 is cast to the enum, so entry i holds value i and every phase
        // starts at intro.
        for (int i = 0; i < enumNames.Length; i++)
        {
            biomes.Add(new BiomeAssoc()
            {
                biome = (SdStatics.FMODBiome)i,
                phase = SdStatics.FMODBiomeState.intro
            });
        }
    }

    public string stringify(bool refresh)
    {
        // Debug text: a header with the count and the active biome, then one "biome@phase" line
        // per entry.
        string s = "BGMs x"+biomes.Count;
        s += "\t(ACTIVE)" + active.ToString();
        foreach (var b in biomes)
        {
            s += "\n  "+b.biome+"@"+b.phase;
        }
        return s;
    }

    public SdStatics.FMODBiome getSdBiomeFromConnector(InfoConnector conn)
    {
        string[] enumNames = System.Enum.GetNames(typeof(SdStatics.FMODBiome));
        // Returns the first enum value, in declaration order, whose name appears in the
        // lower-cased connector biome, falling back to prologue. For example, "Desert_North"
        // contains "desert" and gives desert.
        for (int i=0; i<enumNames.Length; i++)
        {
            if (conn.Biome.ToLower().Contains(enumNames[i]))
            {
                return (SdStatics.FMODBiome)i;
            }
        }
        return SdStatics.FMODBiome.prologue;
    }

    public SdStatics.FMODBiome getSdBiomeFromScene(Scene sc)
    {
        string[] enumNames = System.Enum.GetNames(typeof(SdStatics.FMODBiome));
        // Applies the same substring rule and prologue fallback to the scene name.
        for (int i=0; i<enumNames.Length; i++)
        {
            if (sc.name.ToLower().Contains(enumNames[i]))
            {
                return (SdStatics.FMODBiome)i;
            }
        }
        return SdStatics.FMODBiome.prologue;
    }
}

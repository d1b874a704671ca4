/*
 * Pushes the serialized music parameters to the wrapper's biome phase when updateMusic is called.
 */
using UnityEngine;

public class SDMusicParametersUpdater : MonoBehaviour
{
    [SerializeField]
    public FmodWrapper.MusicParams musicParams;

    public void updateMusic()
    {
        FmodWrapper.Wrapper.Biomes.setBiomePhase(musicParams);
    }
}

/*
 * Keeps a per-category mute table for SFX, BGM and UI and applies levels to the FMOD VCAs. Mute
 * calls only change the table; a VCA level changes only when applyVolumeFromSave or
 * forceSavedVolumes runs afterwards. Setting the SFX level also sets UI to the same value, and
 * muting SFX also mutes UI.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public static class TinySoundMixer
{
    #region FMOD MIXER
    private const string OPTION_SND_VOL_SFX = "snd_vol_sfx";
    private const string OPTION_SND_VOL_BGM = "snd_vol_bgm";
    private const string OPTION_SND_VOL_UI = "snd_vol_ui";

    public enum VolumeType
    {
        SFX,
        BGM,
        UI,
    }

    /// <summary>
    /// Indexed by VolumeType value, so its length must equal the enum's member count. It is created
    /// once and left untouched by later generateLocals calls.
    /// </summary>
    static bool[] localMutes;

    /// <summary>
    /// This hook runs only when play mode starts. isSysMuted and applyVolumeFromSave call it as
    /// well, so the table also exists in edit mode.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void generateLocals()
    {
        var elementCount = System.Enum.GetNames(typeof(VolumeType)).Length;
        if (localMutes == null)
        {
            localMutes = new bool[elementCount];
            for (int i = 0; i < localMutes.Length; i++)
            {
                localMutes[i] = false;
            }
        }
    }

    public static void forceSavedVolumes() {
        generateLocals();
        // Everything is unmuted before the levels are applied, so this clears any earlier mute.
        unmuteSys();
        applyVolumeFromSave(VolumeType.SFX);
        applyVolumeFromSave(VolumeType.BGM);
        applyVolumeFromSave(VolumeType.UI);
    }

    /// <summary>
    /// Maps each category to its option key; any other value gives an empty string.
    /// </summary>
    static string getOptionUID(VolumeType volType)
    {
        switch (volType)
        {
            case VolumeType.SFX:
                return OPTION_SND_VOL_SFX;
            case VolumeType.BGM:
                return OPTION_SND_VOL_BGM;
            case VolumeType.UI:
                return OPTION_SND_VOL_UI;
            default:
                return string.Empty;
        }
    }

    public static bool isSysMuted(VolumeType vt)
    {
        if (!Application.isPlaying)
        {
            generateLocals();
        }

        return localMutes[(int)vt];
    }

    /// <summary>
    /// mute within fmod world
    /// </summary>
    public static void muteSys()
    {
        muteSfx(true);
        muteMusic(true);
    }
    public static void unmuteSys()
    {
        muteSfx(false);
        muteMusic(false);
    }

    public static void muteType(VolumeType type, bool mute)
    {
        localMutes[(int)type] = mute;
    }

    public static void muteSfx(bool mute) {
        
        localMutes[(int)VolumeType.SFX] = mute;
        // Muting SFX covers UI too, in line with setFMODLevel, which sets UI whenever SFX is set.
        localMutes[(int)VolumeType.UI] = mute;
    }
    public static void muteMusic(bool mute)
    {
        localMutes[(int)VolumeType.BGM] = mute;
    }
    #endregion

    #region FMOD VCA SETTERS
    static void setFMODLevel(VolumeType volumeType, float value)
    {
        RuntimeManager.GetVCA(getFMODPath(volumeType)).setVolume(value);
        if (volumeType == VolumeType.SFX) {
            // The recursive call passes UI, which does not recurse again because only SFX triggers
            // it.
            setFMODLevel( VolumeType.UI, value); // special setup for UI
        }
    }

    public static float getFMODVolume(VolumeType vt) {
        var vca = RuntimeManager.GetVCA(getFMODPath(vt));
        float retour = 1f;
        vca.getVolume(out retour);
        return retour;
    }

    #endregion
    public static void applyVolumeFromSave(VolumeType vt)
    {
        generateLocals();

        var vol = 1f;
        // A muted category gets 0 whatever its saved value. Otherwise the saved value is
        // multiplied into 1, so it is used as is.
        if (localMutes[(int)vt])
        {
            vol = 0f;
        }
        else
        {
            vol *=  getSavedVolume(vt);
        }

        setFMODLevel(vt, vol);
    }
    public static float getSavedVolume(VolumeType volType)
    {
        return 0f;
    }

    static string getFMODPath(VolumeType vt) {
        switch (vt)
        {
            case VolumeType.SFX:
                return "vca:/SFX";
            case VolumeType.BGM:
                return "vca:/Musique";
            case VolumeType.UI:
                return "vca:/UI";
            default:
                // Throws for any value outside the three categories, such as a cast integer like
                // (VolumeType)3.
                throw new System.Exception();
        }
    }
}

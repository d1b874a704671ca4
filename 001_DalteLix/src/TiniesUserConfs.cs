/*
 * Holds the user settings as a fixed set of channels, built once by the static constructor: three
 * audio volumes, a master mute, fullscreen, resolution and language. get<T> finds the first
 * channel of a type. apply applies every channel in order and may log a summary. clear clears
 * every channel. Each Tonf subclass supplies its key, its default and a doApply that pushes the
 * value to the FMOD wrapper, to Screen or to the localization layer.
 */
using fwp.localizator;
using System;
using System.Text;
using UnityEngine;
using user;

public static class TiniesUserConfs
{
    #region keys

    public const string user_timescale_toggle = "user_timescale_toggle";

    #endregion

    #region tonfs

    public static TonfAudioVolume
        audio_volume_master;

    public static TonfAudioVolume
        audio_volume_music;

    public static TonfAudioVolume
        audio_volume_sfx;

    public static TonfAudioMute
        audio_global_mute;

    public static TonfScreenFull
        graphics_screen_fullscreen;

    public static TonfScreenResolution
        graphics_screen_resolution;

    public static TonfLanguage
        conf_language;

    #endregion

    static Channel[] channels;

    #region API

    /// <summary>
    /// Returns the first channel assignable to T in construction order, or null. For example,
    /// get&lt;ChannelBool&gt;() returns audio_global_mute because the mute channel is built before
    /// fullscreen.
    /// </summary>
    public static T get<T>()
        where T : Channel
    {
        foreach (var channel in channels)
        {
            if (channel is T tChannel)
                return tChannel;
        }

        return null;
    }

    public static string stringifyConfs()
    {
        // The constructor text has no line break, so the first line reads "[CONFS]<AUDIO>".
        StringBuilder sb = new StringBuilder("[CONFS]");

        sb.AppendLine("<AUDIO>");
        // With no FMOD wrapper the four audio lines are replaced by a single marker line.
        if (FmodWrapper.Wrapper == null)
        {
            sb.AppendLine("-no fmod wrapper-");
        }
        else
        {
            sb.AppendLine(audio_volume_master.ToString());
            sb.AppendLine(audio_volume_music.ToString());
            sb.AppendLine(audio_volume_sfx.ToString());
            sb.AppendLine(audio_global_mute.ToString());
        }

        sb.AppendLine("<GRAPHICS>");
        sb.AppendLine(graphics_screen_fullscreen.ToString());
        sb.AppendLine(graphics_screen_resolution.ToString());

        sb.AppendLine("<GLOBALS>");
        sb.AppendLine(conf_language.ToString());

        return sb.ToString();
    }

    /// <summary>
    /// Runs before the first access to any static member, so the fields and the channel array are
    /// filled before get, apply or clear can run. Each field is assigned in the same expression
    /// that adds it to the list.
    /// </summary>
    static TiniesUserConfs()
    {
        var list = new System.Collections.Generic.List<Channel>();

        // Storage keys are the prefix plus the enum name: VCA.MASTER gives "user_volume_MASTER"
        // here and "user_volume_mute_MASTER" for the mute channel.
        list.Add(audio_volume_master = new TonfAudioVolume(SdStatics.VCA.MASTER));
        list.Add(audio_volume_music = new TonfAudioVolume(SdStatics.VCA.MUSIC));
        list.Add(audio_volume_sfx = new TonfAudioVolume(SdStatics.VCA.SFX));
        list.Add(audio_global_mute = new TonfAudioMute(SdStatics.VCA.MASTER));

        list.Add(graphics_screen_fullscreen = new TonfScreenFull());
        list.Add(graphics_screen_resolution = new TonfScreenResolution());

        list.Add(conf_language = new TonfLanguage());

        channels = list.ToArray();
    }

    public static void clear()
    {
        foreach (var channel in channels)
            channel.Clear();
    }

    /// <summary>
    /// Channels apply in construction order: audio, then fullscreen, then resolution, so
    /// SetResolution uses the fullscreen channel value just applied.
    /// </summary>
    public static void apply()
    {
        foreach (var channel in channels)
            channel.Apply();

        // The summary is logged only when the config verbosity section is toggled.
        if (Terbosity.IsToggled(TerbositySection.config))
        {
            Debug.LogWarning("[CONFS]");
            Debug.Log(stringifyConfs());
        }
    }

    /// <summary>
    /// Maps a VCA to its volume channel; the mute channel is never returned, and any other VCA
    /// gives null.
    /// </summary>
    public static ChannelFloat GetVCAConf(SdStatics.VCA vca)
    {
        switch (vca)
        {
            case SdStatics.VCA.MASTER:
                return audio_volume_master;

            case SdStatics.VCA.MUSIC:
                return audio_volume_music;

            case SdStatics.VCA.SFX:
                return audio_volume_sfx;

            default:
                return null;
        }
    }

    #endregion API
}

public class TonfAudioVolume : ChannelFloat
{
    public const string user_volume_prefix = "user_volume_";

    SdStatics.VCA vca;

    public TonfAudioVolume(SdStatics.VCA vca)
        : base(user_volume_prefix + vca.ToString())
    {
        this.vca = vca;
    }

    /// <summary>
    /// Full volume until the user changes it.
    /// </summary>
    protected override float getDefault() => 1f;

    protected override void doApply()
    {
        // Does nothing when no FMOD wrapper exists.
        FmodWrapper.Wrapper?.setVCAVolumeNormalized(vca, this.value);
    }
}

public class TonfAudioMute : ChannelBool
{
    public const string user_volume_mute = "user_volume_mute_";
    SdStatics.VCA vca;

    public TonfAudioMute(SdStatics.VCA vca)
        : base(user_volume_mute + vca.ToString())
    {
        this.vca = vca;
    }

    protected override void doApply()
    {
        FmodWrapper.Wrapper?.muteVCAVolume(this.vca, this.value);
    }
}

public class TonfScreenFull : ChannelBool
{
    const string user_graphics_fullscreen = "user_graphics_fullscreen";

    public TonfScreenFull() : base(user_graphics_fullscreen) { }

    /// <summary>
    /// Fullscreen until the user changes it.
    /// </summary>
    protected override bool getDefault() => true;

    protected override void doApply()
    {
        // Screen mode is left alone on consoles; the resolution channel does the same.
        if (TiniesStatics.IsConsole)
            return;

        Screen.fullScreen = this.value;
    }
}

public class TonfScreenResolution : ChannelVector2
{
    const string user_graphics_resolution = "user_graphics_resolution";

    /// <summary>
    /// Recomputed on every read by scanning the monitor resolutions.
    /// </summary>
    public int DisplayIndex => getDisplayResolutionIndex();

    public TonfScreenResolution() : base(user_graphics_resolution) { }

    public static string GetMonitorResolution() =>
        Screen.width + "x" + Screen.height;

    protected override string getDefault()
    {
        // The default is the current screen size as "WxH", for example "1920x1080".
        return GetMonitorResolution();
    }

    protected override void doApply()
    {
        if (TiniesStatics.IsConsole)
            return;

        // A value that does not parse leaves the resolution unchanged. The fullscreen flag comes
        // from the other channel, so apply order matters.
        if (TryParseResolution(value, out int width, out int height))
            Screen.SetResolution(width, height, TiniesUserConfs.graphics_screen_fullscreen.get());
    }

    /// <summary>
    /// Returns an index into the unfiltered GetMonitorResolutions list. An exact width and height
    /// match returns at once. Otherwise the entry with the smallest Euclidean distance in (width,
    /// height) wins, and the strict &lt; keeps the earlier of two ties. Example: screen 1900x1000
    /// against [1280x720, 1920x1080] gives distances of about 680 and 82, so 1. If no entry parses,
    /// it falls back to the last index, or 0 for an empty list.
    /// </summary>
    public int getDisplayResolutionIndex()
    {
        var monitorResolution = GetMonitorResolutions();

        TryParseResolution(GetMonitorResolution(),
            out int monitorWidth,
            out int monitorHeight);

        Vector2 monitorVector = new(monitorWidth, monitorHeight);

        float dist_min = float.PositiveInfinity;

        int closest = -1;
        string log_monitor = GetMonitorResolution();

        for (int k = 0; k < monitorResolution.Length; k++)
        {
            if (TryParseResolution(monitorResolution[k],
                    out int checkWidth,
                    out int checkHeight)
            ) {
                Vector2 checkVector = new(checkWidth,
                    checkHeight);

                float dist = Vector2.Distance(monitorVector, checkVector);

                if (checkWidth == monitorWidth && checkHeight == monitorHeight)
                {
                    return k;
                }
                else if (dist < dist_min)
                {
                    dist_min = dist;
                    closest = k;
                }
            }
        }

        if (closest >= 0)
            return closest;

        Debug.LogWarning("can't locate resolution : " + log_monitor);
        return monitorResolution.Length > 0
            ? monitorResolution.Length - 1
            : 0;
    }

    public override string ToString()
    {
        // Appends "#" and the stored "WxH" text to the base description.
        return base.ToString() + "#" + value;
    }

    public override string stringify()
    {
        return base.stringify() +
            $"\n[monitor] {GetMonitorResolution()}" +
            $"\n[refresh.ratio] {Screen.currentResolution.refreshRateRatio}";
    }

    public void logDetails()
    {
        Debug.Log(stringify());
        Debug.Log($"#{getDisplayResolutionIndex()}");
        logDisplays();
    }

    public void logDisplays()
    {
        var natives = Screen.resolutions;
        string log = "[natives] x" + natives.Length;
        foreach (var nat in natives) log += "\n" + nat;
        Debug.Log(log);

        var filtered = GetMonitorResolutions();
        log = "[filter] x" + filtered.Length;
        foreach (var ret in filtered) log += "\n" + ret;
        Debug.Log(log);
    }

    /*
     * "1024x768"
     * "1440x900"
     * "2560x1440"
     * "1600x900"; "1920x1080"; "1920x1080"
     */

    public static bool TryParseResolution(string resolution, out int width, out int height)
    {
        // Lowercasing accepts "1920X1080". Exactly one separator is required, so "1920x1080x60"
        // fails. If the width fails to parse, height is never parsed and stays 0.
        width = 0;
        height = 0;

        if (string.IsNullOrEmpty(resolution))
        {
            return false;
        }

        var parts = resolution.ToLower().Split("x");
        if (parts.Length != 2)
        {
            return false;
        }

        return int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height);
    }

    /// <summary>
    /// return supported resolutions, optionally filtered by ratio and current refreshrate
    /// </summary>
    /// <returns></returns>
    public static string[] GetMonitorResolutions(bool filerRatio = false, bool filterRate = false)
    {
        // Unity lists one entry per refresh rate, so duplicate "WxH" strings are skipped while
        // keeping Unity's order.
        var resolutions = Screen.resolutions;
        var currentRate = Screen.currentResolution.refreshRateRatio;

        var results = new System.Collections.Generic.List<string>();

        for (int k = 0; k < resolutions.Length; k++)
        {
            bool isok = true;
            var res = resolutions[k];

            var res_string = res.width + "x" + res.height;

            // The ratio filter keeps height/width close to 9/16 or 10/16: 1920x1080 gives 0.5625
            // and is kept, while 1280x1024 gives 0.8 and is dropped.
            if (filerRatio) //super filter to fit 1080 1440 2160 4320
            {
                float currentRatio = (float)res.height / res.width;
                if (!Mathf.Approximately(currentRatio, (9f / 16))
                    && !Mathf.Approximately(currentRatio, (10f / 16))
                    )
                    isok = false;
            }

            if (filterRate)
            {
                // The rate filter keeps only modes whose refresh ratio equals the current one
                // exactly.
                if (!res.refreshRateRatio.Equals(currentRate))
                    isok = false;
            }

            if (isok)
                if (!results.Contains(res_string))
                    results.Add(res_string);
        }

        return results.ToArray();
    }
}

public class TonfLanguage : ChannelInt
{
    const string user_language = "user_language";

    public TonfLanguage() : base(user_language) { }

    /// <summary>
    /// The stored int is read back as an IsoLanguages value.
    /// </summary>
    public IsoLanguages getIso() => (IsoLanguages)get();

    /// <summary>
    /// The default is whatever language TiniesLanguages reports at the time the default is
    /// requested.
    /// </summary>
    protected override int getDefault() => (int)TiniesLanguages.GetIso();

    public override void set(int nVal, bool alsoApply = true)
    {
        base.set(nVal, alsoApply);
    }

    protected override void doApply()
    {
        TiniesLanguages.SetIso((IsoLanguages)this.value);
    }

    //copy/paste from UI for dynamic purpose
    public static string[] GetSupportedLUIDs()
    {
        // Each supported iso becomes "lang_" followed by its enum name.
        var isos = GetSupportedIsos();
        var list = new System.Collections.Generic.List<string>();
        foreach (var iso in isos)
            list.Add("lang_" + iso);
        return list.ToArray();
    }

    public static IsoLanguages[] GetSupportedIsos()
    {
        if (LocalizatorMinds.Languages != null)
            return LocalizatorMinds.Languages.getSupportedLanguages();

        //localization init is too long, use this to fix it
        Debug.LogWarning("fallback: supported isos");
        // Holds one element, the enum's default value.
        return new IsoLanguages[1];
    }

    private static string GetLanguageName(string languageCode)
    {
        // Underscores become hyphens for culture names, so "pt_BR" becomes "pt-BR".
        languageCode = languageCode.Replace("_", "-");

        try
        {
            string name = new System.Globalization.CultureInfo(languageCode).NativeName;

            // ex: "français" en "Français"
            if (!string.IsNullOrEmpty(name))
            {
                // Only the first character is uppercased; the rest of the native name is left as
                // it is.
                name = char.ToUpper(name[0]) + name.Substring(1);
            }

            // An unknown name makes the CultureInfo constructor throw, and the catch returns the
            // hyphenated code instead.
            return name;
        }
        catch
        {
            // if invalid language code, return the language code
            return languageCode;
        }
    }
}

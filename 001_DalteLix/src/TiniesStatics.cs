using System;
using fwp.platforms;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// single static or few things
/// </summary>
public class TiniesStatics
{
    /// <summary>
    /// allow/teach display of keyboard for input (and not just xbox controls)
    /// </summary>
    public static bool ks_keyboard;
    
    /// <summary>
    /// allow/teach usage of ornements
    /// </summary>
    public static bool ks_ornements;

    public const string prefix_warning = " !!! ";
    public const string prefix_not_in_build = " !!! not in build";

    /// <summary>
    /// Runs automatically once at load, so every build logs its flags at startup.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void logBuildStateStartup()
    {
        logBuildState();
    }

    public static void logBuildState()
    {
        Debug.Log("{build.state}" +
                  "\nbuild.debug ? " + IsDebug +
                  "\nbuild.demo ? " + IsDemo +
                  "\nbuild.festival ? " + IsFestival +                  
                  "\nbuild.console ? " + IsConsole +
                  "\nbuild.switch ? " + IsSwitchPlatform
                  );
    }
    public static void NotInBuild()
    {

    }
    

    /// <summary>
    /// mustly debug buils
    /// but not in LLM (blackbox error checking)
    /// </summary>
    public static bool DisplayMissingLocaliz
    {
        get
        {
            return Application.isEditor && IsDebug;
        }
    }


    /// <summary>
    /// is a build (not in editor)
    /// and not in debugging mood to distribute to third-parties
    /// </summary>
    public static bool IsRelease
    {
        get
        {
            if (IsDebug) return false;
            return !Application.isEditor;
        }
    }

    /// <summary>
    /// some traits of games must all be either activated or deactivated
    /// like states/systems/vfx modifiers
    /// 
    /// after ~1 yr of going back and forth, it's time to settle things and
    /// so one must avoid muck and bullshit at various ingress of the game/states/etc..
    /// </summary>
    public static bool FeatureDecoratorMood
    {
        get { return true; }
    }

    /// <summary>
    /// home/continue in mm runs ?
    /// </summary>
    public static bool FeatureContinue
    {
        get { return !IsFestival; }
    }

    /// <summary>
    /// usefull apt enter from chores menu
    /// vs going for "go out" of game
    /// </summary>
    public static bool UseHomeExit
    {
        get { return !IsFestival; }
    }

    /// <summary>
    /// on pausing : reload brutal game or exit ?
    /// ! PlayerPrefs enforced to avoid restart bugs
    /// </summary>
    public static bool FeaturePauseReboot
    {
        // Follows IsFestival; the feature flags below derive from IsFestival and IsDemo, which are
        // constant false, so they are fixed per build.
        get { return IsFestival; }
    }

    /// <summary>
    /// cut the giga tent in this build
    /// </summary>
    public static bool CutGigaTent
    {
        get { return IsFestival||IsDemo; }
    }

    /// <summary>
    /// auto reboot game entirely 
    /// on user inactivity
    /// </summary>
    public static bool AutoRebootOnInactivity
    {
        get {return IsFestival; }
    }

    /// <summary>
    /// show qrcode of given URL
    /// </summary>
    public static bool HomeQrCode
    {
        get { return IsFestival; }
    }


    public static bool DalledorVideoAfterNewGame
    {
        get { return IsFestival; }
    }



    public static bool IsSdkSteam
    {
        get { return false; }
    }


    /// <summary>
    /// wIN, LIN, OSX
    /// (except console habits)
    /// </summary>
    public static bool IsDesktop
    {
        get
        {
            if (IsWindows) return true;
            if (IsLinux) return true;
            if (IsOsx) return true;
            return false;
        }
    }

    public static bool IsOsx
    {
        get
        {
            var s = Application.platform;
            if (s == RuntimePlatform.OSXEditor || s == RuntimePlatform.OSXPlayer || s == RuntimePlatform.OSXServer)
                return true;
            return false;
        }
    }

    public static bool IsLinux
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor:
                case RuntimePlatform.LinuxHeadlessSimulation:
                case RuntimePlatform.EmbeddedLinuxArm64:
                case RuntimePlatform.EmbeddedLinuxX64:
                case RuntimePlatform.LinuxServer:
                    return true;
            }
            return false;
        }
    }

    public static bool IsWindows
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsServer:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Console currently means Switch only, including when PlatformForcer forces it.
    /// </summary>
    public static bool IsConsole
    {
        get { return IsSwitchPlatform; }
    }

    public static bool IsSwitchPlatform
    {
        get
        {
            //does xeno notify
            var s = Application.platform;
            if (s == RuntimePlatform.Switch)
                return true;

            //debug force
            if (PlatformForcer.IsSwitch)
                return true;

            return false;
        }
    }



    /// <summary>
    /// constant
    /// </summary>
    public static bool IsSwitch1
    {
        get
        {
            if (!IsSwitchPlatform) return false;
            return false;
        }
    }
    /// <summary>
    /// constant
    /// </summary>
    public static bool IsSwitch2
    {
        get
        {
            if (!IsSwitchPlatform) return false;
            return false;
        }
    }

    /// <summary>
    /// IN_VERBOSE ?
    /// (debug stacktrace/log and such)
    /// base on traits
    /// </summary>
    //active in s1..s-, wxx, lxx
    public static bool IsDebug
    {
        // Follows Unity's Development Build setting, so it is also true in the editor.
        get { return Debug.isDebugBuild; }
    }

    public static bool NoVideo
    {
        get
        {
            return false;
        }
    }

    public static bool IsFestival
    {
        get { return false; }
    }
    public static bool IsDemo
    {
        get { return false; }
    }
    private static bool isRelease()
    {
        if (Debug.isDebugBuild)
            return false;

        return !Application.isEditor;
    }


    /// <summary>
    /// tiny owner of any Oclock mansion
    /// hard-way: from architecture it self
    /// rather than querying mansion from tiny landlord name prop
    /// </summary>
    public static OisterBuilding fetch_buildingOfLord(BrainCritterTiny tiny)
    {
        // Linear scan over every registered building; returns the first one whose landlord
        // matches, or null.
        foreach (var building in TinyFacebook.getGroup<OisterBuilding>())
        {
            if (building.hasLandlordAsTarget(tiny.signature))
                return building;
        }
        return null;
    }

    public static OisterBuilding fetch_buildingOfLord(SignatureTiny stiny)
    {
        foreach (var building in TinyFacebook.getGroup<OisterBuilding>())
        {
            if (building.hasLandlordAsTarget(stiny))
                return building;
        }
        return null;
    }

    /// <summary>
    /// Checks the building library's landlord signatures, not spawned buildings, so it works before
    /// any building is loaded.
    /// </summary>
    public static bool is_canBelandlord(SignatureTiny st)
    {
        if (GuardianData.Instance==null)
        {
            Debug.LogError("no guardian");
            return false;
        }

        var book = GuardianData.Instance.library.getBookByMeta(MetaType.building);
        if (book == null)
        {
            Debug.LogError("no building book ?");
            return false;
        }

        foreach (var sign in book.Pages)
        {
            var asBuild = sign as SignatureBuilding;
            if(asBuild==null)
                continue;

            if (asBuild.landlord == null)
                continue;

            if (asBuild.landlord.compare (st))
                return true;
        }

        return false;
    }
}

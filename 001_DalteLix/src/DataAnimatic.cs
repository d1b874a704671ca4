/*
 * Animatic asset that extends the video asset with an optional overlay audio clip and builds
 * identifiers and a streaming-assets audio path from the inherited vuid. HasOverflow is false for
 * demo-end animatics, found by a lowercase substring test on vuid, even when a clip is assigned.
 */
using UnityEngine;
using Cinemachine;

[CreateAssetMenu(menuName = "Lanravex/+ animatic", order = 1)]
public class DataAnimatic : DataVideo
{
    public AudioClip overflowClip;
    public string AnimaticUid => vuid;
    const string cat_animatics = "addr/animatics";

    public override string getAddrFolder()
    {
        return cat_animatics;
    }


    // une phrase qui viendra se jouer par dessus le ingame
    public bool HasOverflow {
        get {
            if(IsDemoEndAnimatic)
            {
                return false;
            }
            return overflowClip != null;
        }
    }
    public string OverflowUid {
        get {
            // For vuid "a1" this gives "animend_a1-01".
            return $"animend_{vuid}-01";
        }
    }
    public string AudioUID {
        get {
            return vuid+"_of";
        }
    }
    public string PathAudioClip {
        get {
            return System.IO.Path.Combine(Application.streamingAssetsPath, "audios", AudioUID);
        }
    }

    public bool IsDemoEndAnimatic => vuid.ToLower().Contains("tent");
}

/*
 * Scriptable asset for one video: its id, file-name prefix, playback volume and an address folder
 * that subclasses override. Played state is kept in the save system as a postcard keyed by a fixed
 * prefix plus vuid, so markPlayed and IsPlayed must build the same key.
 */
using UnityEngine;
using Cinemachine;

[CreateAssetMenuAttribute(menuName = "Lanravex/+ video", order = 1)]
public class DataVideo : TiniesScriptable
{
    [SerializeField] protected string vuid;

    [SerializeField] protected string vPrefix;

    const string cat_various = "addr/various";
    
    [Range(0,1)] public float volume = .8f;

    const string event_videos_prefix = "videos_";
    public bool IsPlayed =>  SaveViewEvents.PostCine.hasPostcard(event_videos_prefix + vuid);

    public virtual string getAddrFolder()
    {
        return cat_various;
    }

    protected override void reactValidate(bool force)
    {
        base.reactValidate(force);
        if(force)
        {
            renameScriptable(vuid);
        }
    }

    public string GetVideoName()
    {
        // With vPrefix "intro_" and vuid "a1" this returns "intro_a1", and GetVideoNameExt returns
        // "intro_a1.mp4".
        return vPrefix + vuid;
    }

    public string GetVideoNameExt() {
        return GetVideoName()+".mp4";
    }

    public void markPlayed()
    {
        SaveViewEvents.PostCine.sendPostcard(event_videos_prefix + vuid, true);
    }

    public override string ToString()
    {
        return $"{base.ToString()}|{vuid}";
    }
}

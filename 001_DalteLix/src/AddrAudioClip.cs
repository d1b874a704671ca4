/*
 * Loads audio clips through the shared media manager by joining the clip name to a fixed audio
 * folder, then casts the finished operation's result to AudioClip and passes it to the caller's
 * callback.
 */
using System.IO;
using UnityEngine;

public class AddrAudioClip : AddrMediaBase {
  const string mediaPath = "Assets/Medias/audios";

  public static void destroyAudioClip(string clipName) {
    MediaMgr.Instance.release<AudioClip>(clipName);
  }

  public static void load(string clipName, System.Action<AudioClip> rdy) {
    string path = Path.Combine(mediaPath, clipName);
    MediaMgr.Instance.queue<AudioClip>(path, (MediaMgr.MediaOperation op) => {
      AudioClip clip = op.Result as AudioClip;
      rdy(clip);
    });
  }

  public static void load(string clip, string catalogFolder, System.Action<AudioClip> onReady) {}
}

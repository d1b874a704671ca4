/*
 * Declares static video-clip load and destroy entry points that take address paths.
 */
using UnityEngine;
using UnityEngine.Video;

public class AddrMovieClip : AddrMediaBase {
  public static void destroy(string addrPath) {}

  public static void load(string addrPath, string catalogFolder, System.Action<VideoClip> onReady) {}
}

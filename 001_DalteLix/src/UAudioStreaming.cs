/*
 * Loads an Ogg Vorbis clip from a path or URL with UnityWebRequestMultimedia and passes it to the
 * callback, or passes null if the request fails.
 */
using UnityEngine.Networking;
using System.Collections;
using UnityEngine;

public class UAudioStreaming : UnityAudioPlayer
{
    public override IEnumerator execFetchClip(string clipPath, System.Action<AudioClip> loadedClip)
    {
        Debug.LogWarning("fetch clip @"+clipPath);

        clipPath = clipPath.Replace("\\", "/");
        if (!clipPath.Contains("://"))
        {
            clipPath = "file://" + clipPath;
        }

        // ".ogg" is appended here, so callers pass the path without its extension.
        var request = UnityWebRequestMultimedia.GetAudioClip(clipPath + ".ogg", AudioType.OGGVORBIS);
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError("Failed to load audio: " + request.error + " | Path: " + clipPath);
            // Calling back with null on failure lets callers that wait on the callback carry on.
            loadedClip?.Invoke(null);
            yield break;
        }

        var clip = DownloadHandlerAudioClip.GetContent(request);
        if(clip==null)
        {
            Debug.LogWarning("AudioClip is NULL after loading.");
        }

        loadedClip?.Invoke(clip);
    }
}

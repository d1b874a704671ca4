/*
 * Plays video and audio files from the streaming assets folder. Video is played by pointing a
 * VideoPlayer at a file URL. Audio is loaded as an MPEG clip in a coroutine and handed to an
 * AudioSource. The queue and destroy overrides have empty bodies.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;

public class StreamassMgr : MediaMgr
{
    public override void queue<T>(string path, System.Action<MediaOperation> onOperationCompleted)
    {
    }
    protected override void destroy(MediaOperation op)
    {
    }

    public void playVideo(string videoFileName,VideoPlayer vPlayer)
    {
        var url = Path.Combine(Application.streamingAssetsPath,videoFileName);
        url = "file://" + url;

        vPlayer.url = url;

        vPlayer.Play();
    }

    public void playAudio(string audioFileName , AudioSource aPlayer)
    {
        StartCoroutine(loadAudio(audioFileName, (AudioClip clip) =>
        {
            aPlayer.clip = clip;
            if(aPlayer.clip != null) { aPlayer.Play(); }
        }));
    }

    System.Collections.IEnumerator loadAudio(string audioFileName, System.Action<AudioClip> onResult) {
        var url = Path.Combine(Application.streamingAssetsPath, audioFileName);
        url = "file://" + url;

        using (var uwr = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG)) {
            yield return uwr.SendWebRequest();
            // On a connection or protocol error only the error is logged and onResult is never
            // called, so playAudio leaves the source unchanged.
            if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.ProtocolError) {
                Debug.LogError(uwr.error);
            } else {
                var clip = DownloadHandlerAudioClip.GetContent(uwr);
                onResult.Invoke(clip);

            }
        }
    }
}

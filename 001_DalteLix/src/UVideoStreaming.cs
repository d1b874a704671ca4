using UnityEngine;
using UnityEngine.Video;
using System.IO;
using System.Collections;
using UnityEngine.Networking;

public class UVideoStreaming : UnityVideoPlayer
{
    public string VideoPath => Path.Combine(Application.streamingAssetsPath, "videos", _videoData.UrlPath);
    protected override bool isSetupForPlayback()
    {
        return !string.IsNullOrEmpty(vp.url);
    }

    protected override bool HasValidLoadableVideoData()
    {
        if (TiniesStatics.IsSwitchPlatform)
        {
            return true;
        }

        var path = VideoPath;
        if (!File.Exists(path))
        {
            log("invalid: no file @ " + path);
            return false;
        }
        return true;
    }

    protected override IEnumerator execLoadPlugVideo()
    {
        yield return GameSetup.WaitForStableFramerate(10.0f);
        vState = VideoState.load_prime;
        string _path = this.VideoPath;

        var _exists = File.Exists(_path);

        if (!_exists)
        {
            Debug.LogWarning("video.stream : File.Exists -failed- @ " + _path);
            vState = VideoState.load_fail;
            yield break;
        }

        string _url = _path;

        if (!_url.Contains("://"))
        {
            _url = "file://" + _url;
        }
        yield return null;
        Debug.Log("video.url: <b>" + _url + "</b>");

        vp.url = _url;
        vp.Prepare();

        // The token starts true and is cleared by prepareCompleted. The wait below also ends once
        // IsFail is true.
        bool _prepToken = true;
        vp.errorReceived += (UnityEngine.Video.VideoPlayer v, string msg) =>
        {
            // Setting load_fail here is what lets the waits below end on error.
            vState = VideoState.load_fail;
            Debug.LogWarning("stream.url.load FAILED : " + msg);
            Debug.LogWarning("original.path : " + _path);
            Debug.LogWarning("url.path : " + _url);
            if (TiniesStatics.IsDebug)
            {
                var _sourceExists = File.Exists(_path);
                if (!_sourceExists) { Debug.LogError("Failed to load video, file not present @ " + _path); }
            }
        };
        vp.prepareCompleted += (UnityEngine.Video.VideoPlayer v) =>
        {
            _prepToken = false;
        };
        yield return new WaitUntil(() => !_prepToken || IsFail);
        vp.Play();
        // Play is run only until vp.frame is 0 or more, then stopped.
        yield return new WaitUntil(() => vp.frame >= 0 || IsFail);
        vp.Stop();
    }

    protected override void clearMemory()
    {
        base.clearMemory();
        if (vp != null)
        {
            vp.Stop();
            vp.clip = null;
            // Emptying the URL makes isSetupForPlayback return false.
            vp.url = string.Empty;
        }
        Resources.UnloadUnusedAssets();
    }
}

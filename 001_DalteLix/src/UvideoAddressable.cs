/*
 * Loads the clip through AddrMovieClip by the video data's AddrPath, with the shared addr_path
 * constant as the second argument. It waits on a flag that the load callback clears, then assigns
 * the result to the VideoPlayer. The callback sets vState to load_success or load_fail. Playback
 * counts as set up only once a clip is assigned, and clearMemory releases the clip by the same
 * path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class UvideoAddressable : UnityVideoPlayer
{
	protected override bool HasValidLoadableVideoData()
    {
        return !string.IsNullOrEmpty(_videoData.AddrPath);
	}

	protected override IEnumerator execLoadPlugVideo()
	{
		bool _token = true;
        VideoClip outputClip = null;

        AddrMovieClip.load(_videoData.AddrPath, UnityVideoPlayer.addr_path, (clip) =>
            {
                if (clip == null)
                {
                    log("/? addressable loading returned NO CLIP, <color=red>invalid addr</color>");
                    this.debug.addDyn("addr.no clip returned");
                    outputClip = null;
                    this.vState = VideoState.load_fail;
                }else{
                
                    log("video.unity.addr is done       assigning clip : "+clip.name);
                    outputClip = clip;
                    this.vState = VideoState.load_success;
                }

               _token = false; 
            });

        // If the callback never runs, this coroutine keeps waiting and no clip is assigned.
        yield return new WaitUntil(()=> !_token);

        vp.clip = outputClip;
    }

	protected override bool isSetupForPlayback()
	{
        return this.vp.clip != null;
	}

	protected override void clearMemory()
	{
		base.clearMemory();
        AddrMovieClip.destroy(this._videoData.AddrPath);
	}
}

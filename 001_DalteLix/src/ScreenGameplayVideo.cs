/*
 * Screen that starts a video coroutine while opening, with the demo context group hidden at alpha
 * 0. The nullable slide_video drives the skip input: null means the video never started, true
 * means the video stage and false means the demo context stage. The first skip stops the video and
 * shows the demo context. A later skip closes the screen once the context is fully opaque. Closing
 * asks the video player to stop.
 */
using Cysharp.Threading.Tasks;
using fwp.localizator;
using fwp.screens;
using DalteLix.Animotion;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// plays a video, then shows the demo context
/// </summary>
public class ScreenGameplayVideo : TiniesScreenInteractive, IUIComponentMediator {

    public MultiplatformVideoPlayer.VideoData videoToPlay;

    [Header("video")]
    public UnityVideoPlayer uVideoPlayer;

    /// temp
    private bool? slide_video;

    [Header("demo")]
    public CanvasGroup demoContextGroup;
    public ClipAnimotionController demoContextAnim;

    public void Notify(UIComponent sender, string eventName) {
        Debug.Log(sender + " & " +eventName);
    }

    protected override ScreenAnimated.Parameters generateAnimatedParams() {
        var p = base.generateAnimatedParams();

        p.state_opened = "UI_SplashScreen_Open";
        p.state_closed = "UI_SplashScreen_Closed";

        return p;
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        
        // The demo context starts hidden so it only appears after the first skip.
        demoContextGroup.alpha = 0;

        // Without a player, slide_video stays null and every skip only logs that the video didn't
        // start.
        if(uVideoPlayer != null) {
            slide_video = true;
            StartCoroutine(uVideoPlayer.execPlayer(videoToPlay, null));
        }
    }

    protected override void reactAfterOpening() {
        base.reactAfterOpening();
    }

    public void skip() {
        // A null state means no video was started, so skip has nothing to advance.
        if(!slide_video.HasValue) {
            logw("video didn't start");
            return;
        }

        /// true: skip video to demo context
        /// false : fade out demo context
        if(slide_video.Value) {
            // Moves to the false stage and sets the demo context alpha to 1, so the next skip
            // passes the opacity check and closes.
            skipVideo();
            callDemoContext();
        } else {
            
            /// hard coded value : not clean
            if(demoContextGroup.alpha >= 1.00f){
                /// fade away
                close();

                logw("SKIP: fade out demo context");
                return;
            }

            // Reached in the false stage while the context alpha is below 1, so repeated presses
            // do nothing.
            logw("SKIP: monkey detection");
        }
    }

    /// <summary>
    /// The player is asked to skip only while it still plays, but the state moves to false either
    /// way.
    /// </summary>
    private void skipVideo() {
        if(uVideoPlayer.isVideoPlaying()) {
            logw("video skip");
            uVideoPlayer.doVideoSkip(false);
        }

        slide_video = false;
        
    }
    

    private void callDemoContext() {
        logw("calling pwp:demo context");

        demoContextGroup.alpha = 1;
    }

    protected override void reactBeforeClosing() {
        base.reactBeforeClosing();

        // The player may be unassigned, matching the check made when opening.
        if(uVideoPlayer != null) {
            uVideoPlayer.queryStop();
        }
    }
}

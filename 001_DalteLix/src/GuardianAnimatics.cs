/*
 * Chooses which unplayed return videos to show and plays them through the video overlay.
 * checkForAnimatics gathers videos from each return entry whose major condition is satisfied,
 * flags travel to that entry's arrival, and starts execVideos. That coroutine waits for the
 * overlay to open and close, marks the videos played, signals the first video's name and travels
 * to the village arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardianAnimatics : TiniesObject
{
    Coroutine _coVideos;

    [Header("video.commons")]
    public DataVideo video_arte;
    public DataVideo video_gamescom;

    [Header("videos.returns")]
    [Tooltip("returning to village")]

    public AnimaticReturn[] returns;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Video;
    }

    public bool checkForAnimatics()
    {
        List<DataVideo> todos = new List<DataVideo>();
        // Several satisfied entries add their unplayed videos to one list, in array order.
        foreach (var retour in returns)
        {
            if (retour.condev.IsSatisfied)
            {
                foreach (var videoEntry in retour.videosQueue)
                {
                    if (!videoEntry.IsPlayed)
                        todos.Add(videoEntry);
                }
                if (retour.arrival != null
                    && retour.arrival.isValid()
                    && GlobalSpawn.Instance != null)
                {
                    //set to #explo
                    GlobalSpawn.Instance.flagTravel(retour.arrival);
                }
            }
        }

        if (todos.Count <= 0) { return false; }

        // A still-running sequence is stopped so that only one coroutine plays videos;
        // StopAllCoroutines also stops any other coroutine on this component.
        if(_coVideos != null)
        {
            Debug.LogError("another video process is running ?");
            StopAllCoroutines();
        }

        _coVideos = StartCoroutine(execVideos(todos));
        return true;
    }

    IEnumerator execVideos(List<DataVideo> videos)
    {
        OverlayVideo videoOvl = null;
        TiniesOverlay.openOverlay<OverlayVideo>(
                TiniesOverlays.video,
                (OverlayVideo ovl) => {
                    videoOvl = ovl;
                    foreach(var dv in videos)
                    {
                        ovl.queueVideo(dv);
                    }
                });

        // First waits for the overlay callback to hand over the overlay, then for that reference
        // to compare equal to null.
        yield return new WaitUntil(() => videoOvl != null);
        yield return new WaitUntil(() => videoOvl == null);

        foreach (var dv in videos)
        {
            dv.markPlayed();
        }

        // videos is never empty here, because checkForAnimatics starts this coroutine only with at
        // least one entry.
        ArrivalSolver.signalAnimaticRetour(videos[0].GetVideoName());
        _coVideos = null;

        string targetSpawn = "arr_retour_explo";

        new TicoutTravelToVillage()
        {
            arrival = targetSpawn,
        }.Execute();
    }

    protected override string getStampColorHex()
    {
        return "#FFFF00";
    }


    [System.Serializable]
    public struct AnimaticReturn 
    {
        public DataVideo[] videosQueue;
        public DataCondevMajor condev;
        public InfoConnectorArrival arrival;
    }
}

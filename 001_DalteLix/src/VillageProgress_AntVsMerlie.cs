/*
 * Plays a timeline scene that loops sections for as long as the activity is available.
 * MakeAvailable and a successful UnFreeze start timeLineLogic, which plays the PlayableDirector
 * from zero and redirects its time every frame. Clearing playing, through MakeUnavailable, a
 * successful Freeze or an early unload, ends the loop, then stops and hides the director. The
 * player's presence in the activity zone decides one of the jumps.
 */
using UnityEngine;
using UnityEngine.Playables;
using System.Collections;
public class VillageProgress_AntVsMerlie : VillageProgressSaynete
{
    [Header("Common AntVsMerlie")]
    [SerializeField] private PlayableDirector playableDirector;
    [SerializeField][ReadOnly] private bool playing;
    [SerializeField][ReadOnly] private bool presence;

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();

        InitAndStartTimeline();
    }

    private void InitAndStartTimeline()
    {
        playing = true;
        StartCoroutine(timeLineLogic());
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();

        playing = false;
    }

    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();
        MakeUnavailable();
    }

    public override bool Freeze()
    {
        if(base.Freeze())
        {
            playing = false;
        }

        return isVillageActive;
    }

    public override bool UnFreeze()
    {
        if(base.UnFreeze())
        {
            InitAndStartTimeline();
        }

        return isVillageActive;
    }

    public override void CrossInActivityZone()
    {
        base.CrossInActivityZone();
        presence = true;
    }

    public override void CrossOutActivityZone()
    {
        base.CrossOutActivityZone();
        presence = false;
    }

    private IEnumerator timeLineLogic()
    {
        playableDirector.gameObject.SetActive(true);
        playableDirector.Play();
        // Time is reset after Play so that playback starts from the beginning even if the director
        // was left partway through.
        playableDirector.time = 0;

        while (playing)
        {
            double time = playableDirector.time;
            // Between 7.22 and 16.4 s, the timeline jumps ahead to 16.4 if the player is in the
            // zone, or rewinds to 0 if not, so the opening repeats until someone arrives. The
            // range 31.4 to 83.2 is skipped, and from 96.2 onward it returns to 83.2, so 83.2 to
            // 96.2 loops.
            if (time >= 7.22f && time < 16.4f)
            {
                if (presence) playableDirector.time = 16.4f;
                else playableDirector.time = 0d;
            }
            else if (time >= 31.4f && time < 83.2f)
            {
                playableDirector.time = 83.2f;
            }
            else if (time >= 96.2f)
            {
                playableDirector.time = 83.2f;
            }
            yield return null;
        }
        // Reached only after playing is cleared. The flag is checked once per frame, so stopping
        // can lag by up to a frame.
        playableDirector.Stop();
        playableDirector.gameObject.SetActive(false);
    }

    [ContextMenu("Restart Activity Sequence")]
    private void RestartActivitySequence()
    {
        // Rewinding to zero replays the presence-gated opening.
        playableDirector.time = 0;
    }

    protected override string getStamp()
    {
        return "[VillageProgress AntVsMerlie] ";
    }

    public override string stringify()
    {
        return base.stringify() + "\nplaying? " + playing + "\npresence? " + presence;
    }
}

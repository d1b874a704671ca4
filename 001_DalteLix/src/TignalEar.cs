/*
 * Base class for components that react to timeline notifications. OnNotify stores the sending
 * director and the notification as a Tignal. Call then pauses the timeline if pauseTimeline is set
 * and runs Execute, whose onDone callback runs Ended, which resumes the timeline. A subclass that
 * never calls onDone leaves a paused timeline stopped.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

public abstract class TignalEar : MonoBehaviour, INotificationReceiver
{
    protected PlayableDirector director;
    public bool pauseTimeline;

    protected Tignal tignal;

    private bool onlyRuntime = false;

    private PlayableGraph graph => director.playableGraph;

    protected abstract void Execute(Action onDone);

    public virtual void OnNotify(Playable origin, INotification notification, object context)
    {
        director = origin.GetGraph().GetResolver() as PlayableDirector;
        if (notification != null)
        {
            tignal = notification as Tignal;
        }

        Call();
    }

    private void Call()
    {
        if (pauseTimeline)
        {
            Pause();
        }
        if (onlyRuntime && !Application.isPlaying)
        {
            return;
        }

        Execute(() => Ended());
    }

    protected virtual void Ended()
    {
        if (pauseTimeline)
        {
            Unpause();
        }
    }

    protected void Unpause()
    {
        setContextSpeed(1);
    }

    protected void Pause()
    {
        setContextSpeed(0);
    }

    /// <summary>
    /// Pausing sets the root playable's speed to 0 rather than stopping the director, so the
    /// timeline holds its time and resumes at speed 1.
    /// </summary>
    private void setContextSpeed(float spd)
    {
        graph.GetRootPlayable(0).SetSpeed(spd);
    }
}

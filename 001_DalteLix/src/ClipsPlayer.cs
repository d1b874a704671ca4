/*
 * Runs a fixed set of clip controllers together, forward or backward, under one shared
 * cancellation source. Each Play or Rewind first cancels the previous run, then returns a task
 * that completes once every clip has finished.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using System.Linq;

public class ClipsPlayer
{
    public ClipsPlayer( ClipAnimotionController[] clips )
    {
        this.clips = clips;
    }

    public void Reset()
    {
        StopAllOnGoingTasks();

        foreach( var clip in clips )
            clip.Reset();
    }

    public UniTask Play()
    {
        StopAllOnGoingTasks();
        cts = new CancellationTokenSource();

        // Every clip in this run gets the same token, so the next Play, Rewind, Reset or stop
        // cancels them all together.
        return UniTask.WhenAll( clips.Select( clip => clip.PlayAsync( cts.Token ) ) );
    }

    public UniTask Rewind()
    {
        StopAllOnGoingTasks();
        cts = new CancellationTokenSource();

        return UniTask.WhenAll( clips.Select( clip => clip.RewindAsync( cts.Token ) ) );
    }

    public void StopAllOnGoingTasks()
    {
        cts?.Cancel();
        cts?.Dispose();
        cts = null;
    }

    private ClipAnimotionController[] clips;
    private CancellationTokenSource cts;
}

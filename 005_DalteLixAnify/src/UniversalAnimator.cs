/*
 * Sets the common contract that lets callers drive different animation backends the same way. The
 * parameterless async overloads pass CancellationToken.None, so their task ends only when the
 * implementation finishes.
 */
using System.Threading;
using Cysharp.Threading.Tasks;

namespace DalteLix.Anify;

[System.Serializable]
public abstract class UniversalAnimator
{
    public abstract void Reset();

    public abstract void SetFull();

    public abstract void Play();

    public abstract UniTask PlayAsync(CancellationToken token);

    public UniTask PlayAsync()
    {
        return PlayAsync(CancellationToken.None);
    }

    public abstract void Rewind();

    public abstract UniTask RewindAsync(CancellationToken token);

    public UniTask RewindAsync()
    {
        return RewindAsync(CancellationToken.None);
    }

    public abstract bool IsPlaying();
    /// <summary>
    /// The adapters here use this to skip work when no backend is assigned.
    /// </summary>
    public abstract bool IsProperlyConfigured();
}

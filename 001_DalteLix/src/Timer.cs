/*
 * One-shot timer held in a struct: the duration is given in seconds and stored as whole
 * milliseconds, so 1.5 becomes 1500. Start begins the delay without awaiting it, and onDone runs
 * when the delay ends.
 */
using System;
using Cysharp.Threading.Tasks;

public readonly struct Timer
{
    public int duration { get; }
    private Action onDone { get; }

    public Timer(float duration, Action onDone)
    {
        this.duration = (int)(duration * 1000f);
        this.onDone = onDone;
    }

    public void Start()
    {
        StartAsync().Forget();
    }

    private async UniTaskVoid StartAsync()
    {
        await UniTask.Delay(duration);
        onDone?.Invoke();
    }
}

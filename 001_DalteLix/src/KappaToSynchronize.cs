/*
 * Mirrors another appearance's animator parameter changes onto this brain's own appearance.
 * SyncWith has the target copy its current state onto ours, leaving out ignoredParameters, then
 * subscribes to its parameter and flip events. Each parameter change that is not ignored is
 * applied after a fixed random delay of 0 to 200 ms, picked once per SyncWith. Flips are applied
 * at once. StopSync unsubscribes and cancels the token, so delayed updates still waiting are
 * dropped.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

public class KappaToSynchronize : KappaAction
{
    [SerializeField] private string[] ignoredParameters;

    private WrapperAppearance target;
    private CancellationTokenSource cts;
    private int randomWait;

    public void SyncWith(WrapperAppearance other)
    {
        // The target is stored even when null; in that case nothing is subscribed, but a token
        // source and delay are still created.
        target = other;

        if (target != null)
        {
            target.Sync(brain.Appearance, ignoredParameters);

            // Subscribing after the initial Sync means later changes arrive on top of the copied
            // state.
            target.boolParamUpdated += OnBoolParamUpdated;
            target.intParamUpdated += OnIntParamUpdated;
            target.floatParamUpdated += OnFloatParamUpdated;
            target.triggerParamUpdated += OnTriggerParamUpdated;

            target.flipped += OnFlipped;
        }

        cts = new CancellationTokenSource();
        // Example: Random.Range returning 0.137 gives a delay of 137 ms for every update during
        // this sync.
        randomWait = (int)(Random.Range(0f, 0.2f) * 1000);
    }

    public void StopSync()
    {
        if (target != null)
        {
            target.boolParamUpdated -= OnBoolParamUpdated;
            target.intParamUpdated -= OnIntParamUpdated;
            target.floatParamUpdated -= OnFloatParamUpdated;
            target.triggerParamUpdated -= OnTriggerParamUpdated;

            target.flipped -= OnFlipped;
        }

        target = null;

        // Cancelling ends any awaiting Update* task before its setter runs.
        cts?.Cancel();
        cts?.Dispose();
        cts = null;
    }

    private void OnBoolParamUpdated(string id, bool value)
    {
        if (!IsIgnored(id))
        {
            UpdateBool(id, value).Forget();
        }
    }

    private async UniTaskVoid UpdateBool(string id, bool value)
    {
        // The token is read when the update starts, so an update that is already waiting is cut
        // short by a later StopSync.
        await UniTask.Delay(randomWait, false, PlayerLoopTiming.Update, cts.Token);

        Appearance.SetBool(id, value);
    }

    private void OnIntParamUpdated(string id, int value)
    {
        if (!IsIgnored(id))
        {
            UpdateInt(id, value).Forget();
        }
    }


    private async UniTaskVoid UpdateInt(string id, int value)
    {
        await UniTask.Delay(randomWait, false, PlayerLoopTiming.Update, cts.Token);

        Appearance.SetInt(id, value);
    }

    private void OnFloatParamUpdated(string id, float value)
    {
        if (!IsIgnored(id))
        {
            UpdateFloat(id, value).Forget();
        }
    }

    private async UniTaskVoid UpdateFloat(string id, float value)
    {
        await UniTask.Delay(randomWait, false, PlayerLoopTiming.Update, cts.Token);

        Appearance.SetFloat(id, value);
    }

    private void OnTriggerParamUpdated(string id)
    {
        if (!IsIgnored(id))
        {
            UpdateTrigger(id).Forget();
        }
    }

    private async UniTaskVoid UpdateTrigger(string id)
    {
        await UniTask.Delay(randomWait, false, PlayerLoopTiming.Update, cts.Token);

        Appearance.SetTrigger(id);
    }

    /// <summary>
    /// Flips skip both the ignore list and the delay.
    /// </summary>
    private void OnFlipped(bool value)
    {
        Appearance.FlipVisual(value);
    }

    /// <summary>
    /// Linear string comparison against the serialized list; the same list is also passed to
    /// target.Sync.
    /// </summary>
    private bool IsIgnored(string param)
    {
        foreach (var ignored in ignoredParameters)
        {
            if (ignored == param)
            {
                return true;
            }
        }

        return false;
    }
}

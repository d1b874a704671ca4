/*
 * Shows at most one Phyla expression at the pivot. Express hides any current expression and
 * displays the new one. With a positive duration it also schedules Stop after that many seconds.
 * Stop cancels the pending delay and hides the expression; dematerialize and brain resets also
 * call it.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Phyla;
using UnityEngine;
using VisualInfo = KappaVisualInfo;

public class KappaToExpress : KappaAction
{
    [SerializeField] private Transform expressionPivot;

    private Phyla expression;
    private CancellationTokenSource cts;

    public override void dematerialize()
    {
        base.dematerialize();
        Stop();
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        Stop();
    }

    public void Express(Phyla phyla, float duration = 0)
    {
        Stop();
        
        expression = phyla;
        expression?.DisplayAt(expressionPivot);
        
        if(duration > 0)
            StopExpressingAfter(duration);
    }

    private async UniTaskVoid StopExpressingAfter(float duration)
    {
        cts?.Cancel();
        cts = new CancellationTokenSource();
        
        // The duration is given in seconds and converted to milliseconds, so 1.5 becomes 1500.
        await UniTask.Delay((int)(duration * 1000), cancellationToken: cts.Token);
        Stop();
    }

    public void Stop()
    {
        // The early return lets Stop be called repeatedly, for example by both a reset and
        // dematerialize.
        if(!AlreadyExpressing())
            return;
        
        cts?.Cancel();
        
        expression.Hide();
        expression = null;
    }

    private bool AlreadyExpressing()
    {
        return expression != null;
    }
}

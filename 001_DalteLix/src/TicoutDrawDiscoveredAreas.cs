/*
 * Asks the global cartographer to resolve new discoveries, then completes immediately.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutDrawDiscoveredAreas : Ticout
{
    public override void Execute(Action onDone) {
        GlobalCartographer.Instance.CartoSolveNewDiscoveries();
        onDone?.Invoke();
    }
}

/*
 * Waits until tio reports IsReadyDelayed, then materializes or dematerializes it and completes.
 */
using DalteLix.Tico;
using UnityEngine;
using Cysharp.Threading.Tasks;

[System.Serializable]
public class TicoutTioPresence : Ticout {
    [SerializeField] private TiniesMiomeObject tio;
    [SerializeField] private bool materialize = true;

    public override void Execute(System.Action onDone) {
        // Execute returns right away; onDone fires later from waitReady, once the wait condition
        // holds.
        waitReady(onDone);
    }

    private async UniTask waitReady(System.Action onDone) {
        await UniTask.WaitUntil(() => {
            return tio.IsReadyDelayed;
        });

        if(materialize) {
            tio.materialize();
        }
        else {
            tio.dematerialize();
        }
        
        onDone?.Invoke();
    }
}

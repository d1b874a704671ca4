/*
 * Base for a selection display that is fed tiny signatures. Activate runs Init and then plays the
 * appearance animation. Deactivate rewinds that animation and then awaits Dispose. SwitchTo
 * forwards to Switch. The activated flag turns repeated Activate or Deactivate calls into no-ops
 * and blocks SwitchTo while the display is inactive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using DalteLix.Singleton;
using UnityEngine;

public abstract class SelectionUI : TiniesObject
{
    [SerializeField][SerializeReference][SubclassSelector] UniversalAnimator appearance;
    bool activated;

    public void Activate(IEnumerable<SignatureTiny> tinies)
    {
        if (activated) return;
        // Empty input leaves the UI inactive and skips Init.
        if(tinies.Count() ==0) return;

        Init(tinies);

        activated = true;

        appearance.Play();
    }

    public UniTask Deactivate()
    {
        return Deactivate(CancellationToken.None);
    }
    public async UniTask Deactivate(CancellationToken token)
    {
        if (!activated) return;

        await appearance.RewindAsync(token);
        await Dispose(token);

        // The flag is cleared only after both awaits finish, so if either one throws, the UI still
        // counts as activated.
        activated = false;
    }

    protected virtual UniTask Dispose(CancellationToken token)
    {
        return UniTask.CompletedTask;
    }

    protected abstract void Init(IEnumerable<SignatureTiny> tinies);

    public void SwitchTo(SignatureTiny signature)
    {
        if (!activated) return;
        if (signature == null) return;
        Switch(signature);
    }

    protected abstract void Switch(SignatureTiny id);
}

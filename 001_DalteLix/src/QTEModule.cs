/*
 * Base for pluggable QTE behaviors. A module receives its owner at launch, every progress change,
 * and the outcome; outcome tasks from all modules are awaited together before the QTE hides.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;

[Serializable]
public abstract class QTEModule
{
    protected QTE qte { get; private set; }

    public virtual void OnLaunch(QTE qte)
    {
        // Overrides must call this base, or qte stays unset for later callbacks.
        this.qte = qte;
    }

    public virtual void OnProgress(float value)
    {
        
    }
    
    public virtual UniTask OnSuccess(CancellationToken token)
    {
        return UniTask.CompletedTask;
    }
    
    public virtual UniTask OnFailure(CancellationToken token)
    {
        return UniTask.CompletedTask;
    }
}

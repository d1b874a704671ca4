/*
 * A QTE module that makes the findable unfindable while a QTE runs and restores it only on
 * failure. Success is not overridden, so this module leaves it unfindable then.
 */
using System.Threading;
using UnityEngine;
using Cysharp.Threading.Tasks;

[System.Serializable]
public class FindableManagementQTEModule : QTEModule
{
    public OisterFindable findable;
    
    public override void OnLaunch(QTE qte)
    {
        base.OnLaunch(qte);
        findable.SetFindable(false);
    }

    public override UniTask OnFailure(CancellationToken token)
    {
        findable.SetFindable(true);
        return UniTask.CompletedTask;
    }
}

/*
 * A QTE module that chains QTEs: on success it launches another QTE and returns at once.
 */
using System.Threading;
using UnityEngine;
using Cysharp.Threading.Tasks;

[System.Serializable]
public class SuccessQteQTEModule : QTEModule
{
    public QTE qteToLaunch;
    public override UniTask OnSuccess(CancellationToken token)
    {
        qteToLaunch.Launch();
        return UniTask.CompletedTask;
    }
}

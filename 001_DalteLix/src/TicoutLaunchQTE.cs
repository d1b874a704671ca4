/*
 * Launches the assigned QTE and completes as soon as Launch returns.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutLaunchQTE : Ticout
{
    public QTE qte;
    public override void Execute(Action onDone) {
        qte.Launch();
        onDone?.Invoke();
    }
}

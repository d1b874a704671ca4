/*
 * Launches the assigned minigame, or logs an error when none is set. onDone is invoked immediately
 * after LaunchGame returns.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutLaunchMinigame : Ticout
{
    public OisterMinigame minigame;
    public override void Execute(Action onDone) {
        if ( minigame == null ) {
            Debug.LogError($"TICOUT, no minigame setup");
            onDone?.Invoke();
            return;
        }

        minigame.LaunchGame();
        onDone?.Invoke();
    }
}

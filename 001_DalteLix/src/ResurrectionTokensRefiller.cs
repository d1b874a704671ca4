/*
 * Refills the ResurrectionTokens found in the scene on each CheckpointRespawnEvent, and does
 * nothing if none exists. It subscribes in build and unsubscribes in onDestroy.
 */
using DalteLix.PubSub;
using UnityEngine;

public class ResurrectionTokensRefiller : TiniesObject
{
    protected override void build()
    {
        base.build();

        MessageBroker.instance.Subscribe<CheckpointRespawnEvent>(OnCheckpointRespawn);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        MessageBroker.instance.Unsubscribe<CheckpointRespawnEvent>(OnCheckpointRespawn);
    }

    private void OnCheckpointRespawn(in MessagePayload<CheckpointRespawnEvent> msg)
    {
        // The scene is searched again on every event rather than the result being kept.
        GameObject.FindObjectOfType<ResurrectionTokens>()?.Refill();
    }
}

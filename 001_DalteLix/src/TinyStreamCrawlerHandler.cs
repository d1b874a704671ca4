/*
 * Keeps tinies' crawling state in line with life and playability events from the message broker.
 * build subscribes three handlers and stores their tokens, and onDestroy disposes them so no
 * handler outlives this object. Death turns crawling off, resurrection turns it on only for team
 * members, and a playable status change copies the new value.
 */
using System;
using System.Collections.Generic;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

public class TinyStreamCrawlerHandler : TiniesObject
{
    private List<IDisposable> subscriptions = new List<IDisposable>();
    
    protected override void build()
    {
        base.build();
        subscriptions.Add(Singleton<MessageBroker>.instance.Subscribe<BrainDeathEvent>((in MessagePayload<BrainDeathEvent> msg) =>
        {
            // The as-cast lets events about other brain types pass without effect.
            BrainCritterTiny deadTiny = msg.data.deadBrain as BrainCritterTiny;
            if (deadTiny != null)
            {
                BrainUtility.SetCrawlingActive(deadTiny, false);
            }
        }));
        subscriptions.Add(Singleton<MessageBroker>.instance.Subscribe<BrainResurrectionEvent>((in MessagePayload<BrainResurrectionEvent> msg) =>
        {
            BrainCritterTiny resTiny = msg.data.resurrectedBrain as BrainCritterTiny;
            // Resurrected tinies outside the current team keep crawling off.
            if (resTiny != null && Singleton<TinyTeam>.instance.Contains(resTiny))
            {
                BrainUtility.SetCrawlingActive(resTiny, true);
            }
        }));
        subscriptions.Add(Singleton<MessageBroker>.instance.Subscribe<BrainPlayableStatusUpdateEvent>((in MessagePayload<BrainPlayableStatusUpdateEvent> msg) =>
        {
            BrainCritterTiny updatedTiny = msg.data.updatedBrain as BrainCritterTiny;
            if (updatedTiny != null)
            {
                if (msg.data.newValue)
                {
                    BrainUtility.SetCrawlingActive(updatedTiny, true);
                }
                else
                {
                    BrainUtility.SetCrawlingActive(updatedTiny, false);
                }
            }
        }));
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        // Disposing each token ends its subscription; clearing the list means a second destroy has
        // nothing left to dispose.
        subscriptions.ForEach(sub => sub.Dispose());
        subscriptions.Clear();
    }
}

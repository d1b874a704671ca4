/*
 * Queues event hashes and drains them one per frame on a coroutine hosted by the brain. Each hash
 * goes to every module in array order, then to eventDispatched listeners with this kappa as the
 * sender. The coroutine starts on materialize, and dematerialize stops it and drops any queued
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KappaEventDispatcher : KappaBase
{
    public EventHandler<int> eventDispatched;
    [SerializeField, SerializeReference, SubclassSelector] private EventDispatcherModule[] modules;
    
    private Queue<int> eventQueue;
    IEnumerator worker;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        eventQueue = new Queue<int>();
    }

    public override void materialize()
    {
        base.materialize();
        
        // Coroutines cannot start on inactive objects, so if either object is inactive this only
        // logs and no worker runs.
        if (!brain.gameObject.activeInHierarchy || !gameObject.activeInHierarchy)
        {
            Debug.LogError("no active for coroutine ??",this);
            Debug.LogError(gameObject.activeSelf,this);
            Debug.LogError(gameObject.activeInHierarchy,this);
            Debug.LogError(brain.gameObject.activeInHierarchy,this);
            Debug.LogError(gameObject.transform.root.gameObject.activeSelf,gameObject.transform.root);
            return;
        }
        worker = WorkerCoroutine();
        brain.StartCoroutine(worker);
    }
    public override void dematerialize()
    {
        base.dematerialize();
        if (worker != null)
        {
            if (brain != null)
                brain.StopCoroutine(worker);
            worker = null;
        }
        eventQueue?.Clear();
    }
    IEnumerator WorkerCoroutine()
    {
        while (true)
        {
            // Three hashes dispatched in one frame are handled over three successive frames.
            if (eventQueue.Count > 0)
            {
                var eventHash = eventQueue.Dequeue();
                Handle(eventHash);
            }
            yield return null;
        }
    }

    void Handle(int eventHash)
    {
        foreach (var module in modules)
        {
            module.HandleEventTriggeredBy(eventHash, brain);
        }
        eventDispatched?.Invoke(this, eventHash);
    }

    public void Dispatch(int eventHash)
    {
        // Needs Init to have created the queue.
        eventQueue.Enqueue(eventHash);
    }
}

using fwp.industries;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global<TiniesFactory> singleton can cross scenes / village regions 
/// (and retrieved in one place)
/// </summary>
public class GuardianFactory:TiniesObject
{
    public static GuardianFactory Instance { get; private set; }

    protected override void build()
    {
        base.build();
        Instance = this;
    }

    /// <summary>
    /// Asks <SignatureFactory/Scenarium> (based on TinyIdentity meta kind) to pick an element.
    /// <br/>
    /// <onPresence > triggered when the concret instance is retrieved.
    /// <br/>
    /// <onReady/> triggered when the instance is 'materialized' - 
    /// <br/>            <TiniesPresence> tinies factory object has AtomaticReady components (and children)
    /// <br/>            these components need to was triggered, sometimes awaiting hardware/async or engine wait.
    /// <br/>            if it's not a TiniesPresence (more TiniesObject generic) it will wait for its 
    /// <see cref="TiniesObject.IsReadyDelayed"/>, which can be triggered early, it's not a problem.
    /// <br/>
    /// <see cref="GuardianPreloader"/> uses it, to preload preferred biomes per village (and mood).
    /// </summary>
    /// <param name="tid"></param>
    /// <param name="onPresence"></param>
    /// <param name="onReady"></param>
    public void request(
        TinyIdentity tid,
        Action<iTiniesFactoryObject> onPresence,
        Action<TiniesObject> onReady = null
        )
    {
        // The factory is picked by meta kind, then asked for an existing instance by sub.
        IFactory rt = SignatureFactory.getFactoryByMeta(tid.meta);

        var preexist = rt.browse(tid.sub) as iTiniesFactoryObject;
        if (preexist != null)
        {
            onPresence?.Invoke(preexist);
        }
        else if (!stack.ContainsKey(tid))
        {
            stack.Add(tid, preexist);
            rt.extractAsync(tid.sub, elmt =>
            {
                preexist = elmt as iTiniesFactoryObject;
                onPresence?.Invoke(preexist);
            });
        }

        // With no onReady there is nothing to wait for, so the entry is dropped.
        if (onReady == null)
        {
            stack.Remove(tid);
            return;
        }

        // If nothing was extracted, preexist is null here, so a given onReady logs and returns
        // without firing; the entry is dropped so that a later request extracts again.
        TiniesObject to = preexist as TiniesObject;
        if (onReady != null && to == null)
        {
            Debug.LogError("can't wait ready state of non tinies objects <" + preexist?.GetType() + ">");
            stack.Remove(tid);
            return;
        }
        StartCoroutine(
            waitReady(to, () =>
            {
                stack.Remove(tid);
                onReady?.Invoke(to);
            }));
    }

    IEnumerator waitReady(TiniesObject to, Action onCompletion)
    {
        if (to.IsReadyDelayed)
        {
            onCompletion?.Invoke();
            yield break;
        }

        TiniesPresence tp = to as TiniesPresence;
        // An inactive presence never becomes ready. Completion fires early so callers are not
        // stuck, then the coroutine still waits, so completion may fire twice.
        if ( tp != null
            && !tp.IsReadyDelayed
            && !tp.gameObject.activeInHierarchy)
        {
            Debug.LogError(tp + " : is INACTIVE, will never catchup to be delayed ready", tp);
            onCompletion?.Invoke();
        }

        // Presences must also materialize after the delayed ready before completion.
        yield return new WaitUntil(() => to.IsReadyDelayed);
        if(tp != null)
        {
            yield return new WaitUntil(()=>tp.isMaterialized());
        }
        onCompletion?.Invoke();
    }

    Dictionary<TinyIdentity, iTiniesFactoryObject> stack = new Dictionary<TinyIdentity, iTiniesFactoryObject>();
}

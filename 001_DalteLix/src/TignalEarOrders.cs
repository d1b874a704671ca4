/*
 * Starts every order at once and calls onDone only after each of them has reported completion.
 */
using System;
using System.Collections.Generic;
using DalteLix.Tico;
using UnityEngine;
using UnityEngine.Timeline;


public class TignalEarOrders : TignalEar
{
    private List<Ticout> _execs = new List<Ticout>();
    [SerializeReference]
    [SubclassSelector]
    public TicoutOrder[] orders;

    protected override void Execute(Action onDone) {
        _execs.AddRange(orders);

        foreach (var e in orders)
        {
            e.Execute(()=>{
                // Completions are counted by removing one entry each, whichever order finished.
                // With an empty orders array the loop never runs, so onDone is not called.
                _execs.RemoveAt(0);
    
                if(_execs.Count <= 0) {
                    onDone?.Invoke();
                }
            });
        }
    }
}

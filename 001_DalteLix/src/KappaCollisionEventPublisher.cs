/*
 * Forwards this object's 2D collision-enter callbacks to onCollisionEnter subscribers.
 */
using System;
using UnityEngine;


public class KappaCollisionEventPublisher: KappaEventPublisher
{
    public event Action<Collision2D> onCollisionEnter;
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        onCollisionEnter?.Invoke(collision);
    }
}

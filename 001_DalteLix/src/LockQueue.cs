/*
 * Tracks a set of lock holders and reports the lock state on every real change: subscribing A then
 * B reports true twice, and unsubscribing both ends with false. Duplicate subscribes, unknown
 * unsubscribes and clear raise no callback.
 */
using System;
using System.Collections.Generic;

public class LockQueue {
    readonly List<object> lockers = new List<object>();
    public Action<bool>   onLockState;

    public void sub(object locker) {
        if (!lockers.Contains(locker)) {
            lockers.Add(locker);
            onLockState?.Invoke(isLocking());
        }
    }
    public void unsub(object locker) {
        if ( lockers.Contains(locker)) {
            lockers.Remove(locker);
            onLockState?.Invoke(isLocking());
        }
    }

    public bool isLocking() {
        return lockers.Count > 0;
    }

    public void clear() {
        lockers.Clear();
    }
}

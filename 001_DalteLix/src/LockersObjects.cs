/*
 * Tracks lock requests from arbitrary objects and raises onLockStateChange with the current lock
 * state after each effective change. LockersObjects locks while any member is subscribed and
 * ignores duplicate sub or unsub calls. LockersState keeps a flag per member and locks while any
 * flag is true.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public abstract class Lockers {
  public abstract bool isLocking();
  public System.Action<bool> onLockStateChange;

  protected abstract bool hasMember(object member);
  protected void stateChanged() {
    onLockStateChange?.Invoke(isLocking());
  }
}

public class LockersObjects : Lockers {
  public List<object> queue = new List<object>();

  public override bool isLocking() { return queue.Count > 0; }

  public void sub(object member) {
    if (!hasMember(member)) {
      queue.Add(member);
      stateChanged();
    }
  }

  public void unsub(object member) {
    if (hasMember(member)) {
      queue.Remove(member);
      stateChanged();
    }
  }

  protected override bool hasMember(object member) { return queue.Contains(member); }
}

public class LockersState : Lockers {
  Dictionary<object, bool> queue = new Dictionary<object, bool>();

  public void sub(object member, bool state) {
    if (!hasMember(member)) {
      queue.Add(member, state);
      stateChanged();
      return;
    }
    // Subscribing again with the same state raises no event. A changed state raises one even when
    // isLocking stays the same.
    if (queue[member] != state) {
      queue[member] = state;
      stateChanged();
    }
  }
  public void unsub(object member) {
    if (hasMember(member)) {
      queue.Remove(member);
      stateChanged();
    }
  }

  public override bool isLocking() {
    foreach (var q in queue) {
      if (q.Value) {
        return true;
      }
    }
    return false;
  }

  protected override bool hasMember(object member) { return queue.ContainsKey(member); }
}

/*
 * Concrete MediaMgr implementation that overrides the queue and destroy hooks.
 */
using System;

public class AddrMgr : MediaMgr {
  public override void queue<T>(string path, Action<MediaOperation> onOperationCompleted) {
  }

  protected override void destroy(MediaOperation op) { }
}

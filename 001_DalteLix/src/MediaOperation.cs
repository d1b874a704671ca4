/*
 * Defines the operation contract MediaMgr stores: the loaded object, the lookup path and a
 * completion flag.
 */
using UnityEngine;

public abstract partial class MediaMgr : MonoBehaviour {
  public interface MediaOperation {
    Object Result { get; }
    string Path { get; set; }
    bool IsDone { get; }
  }
}

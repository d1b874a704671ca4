/*
 * Base for a persistent singleton media loader that keeps its operations in a list looked up by
 * path. Subclasses implement queue to start loads and destroy to free them. release removes the
 * first operation with a given path and hands it to destroy, and ignores unknown paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract partial class MediaMgr : MonoBehaviour {
  private static MediaMgr _instance;

  public static MediaMgr Instance { get { return _instance; } }

  protected List<MediaOperation> database = new List<MediaOperation> { };

  public MediaMgr.MediaOperation GetOperation(string path) {
    return database.Where(x => x.Path == path).FirstOrDefault();
  }

  public bool Has(string path) {
    MediaMgr.MediaOperation op = GetOperation(path);
    return op != null;
  }

  /// <summary>
  /// Each Awake overwrites the shared instance, so the last manager to wake is the one Instance
  /// returns. create runs only after that registration.
  /// </summary>
  void Awake() {
    _instance = this;
    DontDestroyOnLoad(this);
    create();
  }

  protected virtual void create() { }

  IEnumerator Start() {
    yield return execBoot();
  }

  public virtual IEnumerator execBoot() {
    yield return new WaitUntil(() => {
      return Time.frameCount > 1;
    });
  }

  public abstract void queue<T>(string path, Action<MediaOperation> onOperationCompleted)
      where T : UnityEngine.Object;

  protected abstract void destroy(MediaOperation op);

  public void release<T>(string path) where T : UnityEngine.Object {
    var op = GetOperation(path);
    if (op == null) {
      return;
    }
    log("releasing.op @ " + op.Path);
    database.Remove(op);
    destroy(op);
  }

  string getStamp() {
    return "(" + Time.frameCount + ") Addr::";
  }

  public void log(string msg, object tar = null) {
    Debug.Log(getStamp() + msg, tar as UnityEngine.Object);
  }
}

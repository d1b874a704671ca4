/*
 * Records FMOD markers received by this handler and dispatches them to callbacks registered under
 * marker keys. Comment markers starting with "//" are only logged, and markers containing
 * "select_" are dropped. All other markers are lower-cased, stored in history, sent to onAnyMarker
 * and passed to matching listeners.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
///   listens for fmod markers
///   reacts to fmod markers
/// </summary>
public class KingKongMarkerListener : FMODCallbackHandler {
  public struct KingKongListener {
    public string marker;

    public Action listeners;
  }

  public struct KingKongMarker {
    public string marker;
    public string eventName;
  }

  public List<KingKongListener> listeners = new List<KingKongListener> { };
  List<KingKongMarker>          history   = new List<KingKongMarker> { };

  // these loop around for new started events, which send right away the marker 0
  string[] filterLogs = new string[] { "select_" };

  bool toFilter(string marker) {
    for (int i = 0; i < filterLogs.Length; i++) {
      if (marker.Contains(filterLogs[i])) {
        return true;
      }
    }
    return false;
  }

  public Action<string> onAnyMarker;
  protected override void onMarkerReceived(string marker) {
    base.onMarkerReceived(marker);
    bool toFilt = false;
    toFilt = toFilter(marker);
    // The filter runs before lower-casing, so "Select_A" is not filtered but is stored as
    // "select_a".
    marker = marker.ToLower();
    string eventName = FmodBridgeTools.getPath(fmEmitter);
    if (marker.StartsWith("//")) {
      Debug.Log(getStamp() + " COMMENT => " + eventName + " => " + marker, transform);
      return;
    }
    if (toFilt) {
      return;
    }
    FmodBridgeTools.logMarker(marker, eventName);
    KingKongMarker k = new KingKongMarker();
    k.eventName = eventName;
    k.marker    = marker;
    history.Add(k);
    onAnyMarker?.Invoke(marker);
    bubblingNewMarker(marker);
  }

  void bubblingNewMarker(string marker) {
    for (int i = 0; i < listeners.Count; i++) {
      // A listener matches when its key contains the incoming marker, so the key "intro_end" also
      // fires for the marker "intro".
      if (listeners[i].marker.Contains(marker)) {
        listeners[i].listeners?.Invoke();
      }
    }
  }

  void checkBubbling(string marker) {
    if (!hasReceivedMarker(marker)) {
      return;
    }
    bubblingNewMarker(marker);
  }

  public bool hasReceivedMarker(string containsMarker) {
    for (int i = 0; i < history.Count; i++) {
      if (history[i].marker.Contains(containsMarker)) {
        return true;
      }
    }
    return false;
  }

  // listen to a marker from this emitter
  public void listenToMarker(string marker, Action onReception) {
    int sel = -1;
    for (int i = 0; i < listeners.Count; i++) {
      if (listeners[i].marker == marker) {
        sel = i;
      }
    }

    if (sel < 0) {
      KingKongListener k = new KingKongListener();
      k.marker = marker;
      listeners.Add(k);
      // Adds an empty entry and recurses once, so the found-entry path attaches the callback.
      listenToMarker(marker, onReception);
      return;
    }

    // KingKongListener is a struct, so the copy is changed and then written back into the list.
    var    sl    = listeners[sel];
    Action local = sl.listeners;
    local   += onReception;
    sl.listeners = local;
    listeners[sel] = sl;
    Debug.Log(getStamp() + " NEW LISTENER for #" + marker);
    // If history already holds the marker, every listener whose key contains it fires again,
    // including callbacks registered earlier.
    checkBubbling(marker);
  }
}

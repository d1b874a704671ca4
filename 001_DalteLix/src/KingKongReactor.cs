using System;
using FMODUnity;
using UnityEngine;

/// <summary>
///   all-reaction to fmod markers
///     it's overwriting the markers sent by emitters specific script
/// </summary>
public class KingKongReactor : FMODCallbackHandler {
  public Action<string> onMarker;
  /// <summary>
  /// Forwards every marker as received: no filtering, lowercasing or history.
  /// </summary>
  protected override void onMarkerReceived(string marker) {
    base.onMarkerReceived(marker);
    onMarker?.Invoke(marker);
  }
}

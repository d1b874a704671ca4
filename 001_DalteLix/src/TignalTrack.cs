/*
 * Timeline track whose clip type and binding type are both TignalEar.
 */
using UnityEngine;
using UnityEngine.Timeline;


[TrackClipType(typeof(TignalEar))]
[TrackBindingType(typeof(TignalEar))]
public class TignalTrack : TrackAsset
{
}

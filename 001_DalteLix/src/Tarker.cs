/*
 * Declares a timeline marker type that adds no data or behaviour to Marker.
 */
using UnityEngine.Timeline;

public class Tarker : Marker
{

}

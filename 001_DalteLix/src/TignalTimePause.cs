/*
 * Fieldless marker; TignalEarTimeline pauses the director when it fires.
 */
using UnityEngine;


public class TignalTimePause : Tignal
{
}

/*
 * Marker that carries an event name.
 */
using UnityEngine;


public class TignalSendEvent : Tignal
{
	public string eventName;
}

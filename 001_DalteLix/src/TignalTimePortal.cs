/*
 * Marker that carries an iso string.
 */
using UnityEngine;


public class TignalTimePortal : Tignal
{
	public string iso;
}

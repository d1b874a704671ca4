/*
 * Marker that holds the time TignalEarTimeline moves the director to.
 */
using UnityEngine;


public class TignalTimeJump : Tignal
{
	[SerializeField]
	[Tooltip("Time for the marker")]
	public double m_TimeJump;
}

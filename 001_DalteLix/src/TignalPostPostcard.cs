/*
 * Marker naming a post office and a postcard, which TignalEarTimeline sends.
 */
using UnityEngine;


public class TignalPostPostcard : Tignal
{
	public string postoffice;
	public string postcard = "time.";
}

/*
 * Acts on the triggering marker by its type: it sends a postcard, pauses the director or jumps its
 * time, then calls onDone. Markers of any other type only complete.
 */
using UnityEngine;


public class TignalEarTimeline : TignalEar
{
    protected override void Execute(System.Action onDone)
	{
		switch (tignal) {
			case TignalPostPostcard postcardMarker:
				PostOffice.fetchPost(postcardMarker.postoffice).sendPostcard(postcardMarker.postcard, true);
				break;
			case TignalTimePause _:
				director.Pause();
				break;
			case TignalTimeJump timeMarker:
				director.time = timeMarker.m_TimeJump;
				break;
	    }
		if(onDone!=null)
			onDone();
    }
}

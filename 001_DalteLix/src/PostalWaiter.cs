/*
 * A one-shot listener that subscribes itself when constructed. On the first event whose uid equals
 * whatId, it invokes the callback and unsubscribes.
 */
using System;

using fwp.industries.facebook;

using UnityEngine;

public class PostalWaiter : iPostalMailbox
{
	public string whatId;
	Action onEventReceived;

	public PostalWaiter(string whatId, Action onEventReceived)
	{
		this.whatId = whatId;
		this.onEventReceived = onEventReceived;

		TinyFacebook.sub<PostalWaiter>(this);
	}

	public void onEvent(PostalEvent evt)
	{
		// Events with other uids are ignored, and the waiter stays subscribed.
		if (evt.isEvent(whatId))
		{
			Debug.Log("[postal] waiter:received ! " + whatId);
			onEventReceived?.Invoke();
			// Unsubscribing after the callback makes the callback run at most once per waiter.
			TinyFacebook.unsub(this);
		}
	}
}

/*
 * A MonoBehaviour mailbox that subscribes to the iPostalMailbox group on Awake and unsubscribes on
 * destroy. Subclasses decide what onEvent does.
 */
using UnityEngine;

using fwp.industries.facebook;

public abstract class PostalReactor : MonoBehaviour, iPostalMailbox
{
	public abstract void onEvent(PostalEvent evt);

	void Awake()
	{
		TinyFacebook.sub<iPostalMailbox>(this);
	}

	void OnDestroy()
	{
		TinyFacebook.unsub(this);
	}
}

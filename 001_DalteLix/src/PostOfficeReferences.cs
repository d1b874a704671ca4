/*
 * Holds snapshots of the postal mailboxes registered in TinyFacebook and of every PlayMakerFSM in
 * the loaded scenes, so that events can be forwarded to both. The snapshots are only as current as
 * the last refreshCandidates call. Before the first refresh, no mailboxes are set and the FSM list
 * is empty.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

using UnityEngine;

using fwp.verbosity;

using DalteLix.Tico;
using fwp.localizator;

public class PostOfficeReferences
{

	public PlayMakerFSM[] fsms;
	public ReadOnlyCollection<iPostalMailbox> mailboxes;

	/// <summary>
	/// Starting with an empty array lets bubbleEventToFsms read Length before any refresh.
	/// </summary>
	public PostOfficeReferences()
	{
		if (fsms == null) fsms = new PlayMakerFSM[0];
	}

	public void refreshCandidates()
	{
		mailboxes = TinyFacebook.getGroup<iPostalMailbox>();
		if (Verbosity.isToggled(TerbositySection.postal) && mailboxes == null)
			TiniesCoreLogs.logInte("no mailboxes for post office ?");

		// Inactive objects are included here. Whether an FSM is active is checked again at send
		// time.
		fsms = GameObject.FindObjectsOfType<PlayMakerFSM>(true);
	}



	/// <summary>
	/// Returns null when no mailbox snapshot exists. Otherwise it returns the mailboxes castable to
	/// T, possibly none.
	/// </summary>
	public T[] getReactorOfType<T>() where T : PostalReactor
	{
		if (mailboxes == null) return null;
		var ret = new List<T>();

		for (int i = 0; i < mailboxes.Count; i++)
		{
			var rmb = mailboxes[i] as T;
			if (rmb == null) continue;
			ret.Add(rmb);
		}
		return ret.ToArray();
	}


	/// <summary>
	/// Sends the event uid as a PlayMaker event name to each FSM that still exists and is active in
	/// the hierarchy. Nothing is sent outside play mode.
	/// </summary>
	public void bubbleEventToFsms(PostalEvent evt)
	{
		if (!Application.isPlaying) return;
		if (fsms.Length == 0) return;

		var evtUid = evt.getEventRawUID();
		for (int i = 0; i < fsms.Length; i++)
		{
			if (fsms[i] == null) continue;
			if (!fsms[i].gameObject.activeInHierarchy) continue;

			TicoutSendPlaymakerEventBase.pmSendEvent(fsms[i], evtUid);
		}
	}


	/// <summary>
	/// Delivers to mailboxes in snapshot order. Nothing is delivered before the first refresh.
	/// </summary>
	public void bubbleEventToMailboxes(PostalEvent evt)
	{
		if (mailboxes == null) return;

		for (int i = 0; i < mailboxes.Count; i++)
			mailboxes[i].onEvent(evt);
	}
}

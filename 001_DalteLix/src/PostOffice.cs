/*
 * A save-serialized post office: a history of postal events, stored under a uid that always
 * carries the "PO&" prefix. Events are string ids, and the history keeps at most one event per id.
 * In play mode, adding an event also forwards it to mailbox subscribers and PlayMaker FSMs through
 * one static PostOfficeReferences shared by all offices, and then notifies the SaintExupery
 * singleton. Identity helpers build their ids from "+" for discovery, "!" for unlock and "=" for
 * construction, followed by the identity string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using fwp.save;
using DalteLix.Tico;
using fwp.industries.facebook;

using DalteLix.Singleton;


[Serializable]
public class PostOffice : TiniesQuarks, iSaveBlob, iSaveSignature
{
	#region  pycode
	const string prefix_construction = "=";
	const string prefix_discover = "+";
	const string prefix_unlock = "!";

	/// <summary>
	/// Every office uid and the save uid constants below start with this prefix.
	/// </summary>
	public const string serialPrefixPostOffice = "PO&";
	public const string uid_globals = serialPrefixPostOffice + "globals";
	public const string uid_fsms = serialPrefixPostOffice + "fsms";
	public const string uid_dialogs = serialPrefixPostOffice + "dialogs";
	public const string uid_village = serialPrefixPostOffice + "village_common";
	public const string uid_cine = serialPrefixPostOffice + "cine";
	public const string sectial_postoffice = "posts";
	#endregion

	[Serializable]
	public struct Postcard
	{
		public string postOffice;
		public string postCard;

		/// <summary>
		/// Looks up the named office through the save view and checks whether it holds the card id.
		/// </summary>
		public bool has()
		{
			return PostOffice.fetchPost(postOffice).hasPostcard(postCard);
		}
	}

	private string suid;
	private List<PostalEvent> history = new List<PostalEvent>();
	

	public string GetSerialUid() { return suid; }
	public string getSerialCategory() { return sectial_postoffice; }


	private static PostOfficeReferences _mailboxes;
	/// <summary>
	/// Created on first access and shared by every office.
	/// </summary>
	public static PostOfficeReferences mailboxes
	{
		get
		{
			if (_mailboxes == null) _mailboxes = new PostOfficeReferences();
			return _mailboxes;
		}
	}



	/// <summary>
	/// The uid is normalised, so "village" becomes "PO&amp;village" and "PO&amp;village" is kept as
	/// is.
	/// </summary>
	public PostOffice(string uid)
	{
		suid = filterUid(uid);
	}


	/// <summary>
	/// Returns a new array, so callers cannot change the stored history through it.
	/// </summary>
	public PostalEvent[] getHistory()
	{
		return history.ToArray();
	}

	public void reactDeserialization() { }
	public void resetData()
	{
		history.Clear();
	}

	public void debugData()
	{
		resetData();
	}

	/// <summary>
	/// A linear scan over the history. A null or empty id returns false.
	/// </summary>
	public bool hasPostcard(string evtUid)
	{
		if (string.IsNullOrEmpty(evtUid)) return false;
		for (int i = 0; i < history.Count; i++)
			if (history[i].isEvent(evtUid)) return true;
		return false;
	}

	public void onDiscoveredIdentity(TinyIdentity tid)
	{
		sendPostcard(prefix_discover + tid.ToString());
	}

	public void onUnlockedIdentity(TinyIdentity tid)
	{
		sendPostcard(prefix_unlock + tid.ToString());
	}

	/// <summary>
	/// A subpart pickup is recorded as an unlock id with a dot and the subpart id appended.
	/// </summary>
	public void onPickupSubPart(TinyIdentity tid, string subpartID)
	{
		sendPostcard(prefix_unlock + tid.ToString() + "." + subpartID);
	}

	/// <summary>
	/// Checks for the card first, so building the same structure again is dropped without the
	/// duplicate warning sendPostcard would log.
	/// </summary>
	public void onConstructedBuilding(SignatureBuilding building)
	{
		var evt = prefix_construction + building.Identity.ToString();
		if (hasPostcard(evt)) return;
		sendPostcard(evt);
	}

	/// <summary>
	/// Empty ids are ignored. Duplicates are logged and dropped. alsoBubble controls only
	/// forwarding to mailboxes and FSMs.
	/// </summary>
	public void sendPostcard(string id, bool alsoBubble = true)
	{
		if (string.IsNullOrEmpty(id)) return;
		if (hasPostcard(id))
		{
			Debug.LogWarning("already contains postcard : " + GetSerialUid() + "@" + id);
			return;
		}

		var evt = new PostalEvent(id);
		addEvent(evt, alsoBubble);
	}

	/// <summary>
	/// Skips sendPostcard's duplicate check. A repeated dialog uid is not stored twice, but it is
	/// still forwarded and notified again.
	/// </summary>
	public void sendDialogFinished(string duid)
	{
		var evt = new PostalEventDialog(duid);
		addEvent(evt, true);
	}

	#region  pycode



	/// <summary>
	/// The event is stored only if its uid is new. Outside play mode the method stops after
	/// storing. In play mode it forwards to mailboxes before FSMs, then notifies SaintExupery
	/// whether or not bubbling was requested.
	/// </summary>
	private void addEvent(PostalEvent evt, bool bubble)
	{
		var evtUid = evt.getEventRawUID();
		if (!hasPostcard(evtUid)) history.Add(evt);
		if (!Application.isPlaying) return;

		if (bubble)
		{
			mailboxes.bubbleEventToMailboxes(evt);
			mailboxes.bubbleEventToFsms(evt);
		}
		Singleton<SaintExupery>.instance.ReceiveEvent(evtUid);
	}

	/// <summary>
	/// Removes events whose uid was set to null by flagInvalid. The index step-back keeps the next
	/// entry from being skipped after a removal. Returns true if anything was removed.
	/// </summary>
	public bool filterInvalids()
	{
		int removed_count = 0;
		for (int i = 0; i < history.Count; i++)
		{
			if (!history[i].isValid())
			{
				history.RemoveAt(i);
				i--;
				removed_count++;
			}
		}
		if (removed_count > 0) Debug.Log(string.Format("cleared x{0} from ", removed_count) + GetSerialUid());
		return removed_count > 0;
	}



	/// <summary>
	/// For example, "po:PO&amp;globals#3" for the globals office with three events.
	/// </summary>
	public override string stringify()
	{
		return "po:" + suid + "#" + history.Count;
	}


	public static PostOffice fetchPost(string uid) { return SaveViewEvents.fetchPost(uid); }
	/// <summary>
	/// Uses the same lookup as fetchPost, with the miome uid as the office uid.
	/// </summary>
	public static PostOffice fetchMiomePost(string mUid) { return SaveViewEvents.fetchPost(mUid); }
	public static string filterUid(string uid)
	{
		if (!uid.StartsWith(serialPrefixPostOffice))
			uid = serialPrefixPostOffice + uid;
		return uid;
	}


	#endregion
}

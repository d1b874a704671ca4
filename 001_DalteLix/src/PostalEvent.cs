/*
 * A serializable postal event: a uid string plus the Time.time at creation. A null uid marks it
 * invalid for removal by the post office.
 */
using System;
using UnityEngine;

[Serializable]
public class PostalEvent
{
	[SerializeField]
	private string uid;
	[SerializeField]
	private float time;

	/// <summary>
	/// Arrival events are those whose uid starts with "arr_".
	/// </summary>
	public bool IsArrivalEvent => uid.StartsWith("arr_");

	/// <summary>
	/// An empty id is replaced by "&lt;empty&gt;" with an error, so the event is still created and
	/// stays valid.
	/// </summary>
	public PostalEvent(string puid)
	{
		time = Time.time;
		if (string.IsNullOrEmpty(puid))
		{
			Debug.LogError("empty postcard uid ? don't create useless postal event, need to filter this call");
			uid = "<empty>";
		}
		else uid = puid;
	}

	public bool isValid()
	{
		return uid != null;
	}

	/// <summary>
	/// Once flagged, isValid returns false and PostOffice.filterInvalids drops the event.
	/// </summary>
	public void flagInvalid()
	{
		uid = null;
	}

	public string getEventRawUID()
	{
		return uid;
	}

	public bool isEvent(string uid)
	{
		return this.uid == uid;
	}

	public virtual string stringify()
	{
		return uid;
	}
}

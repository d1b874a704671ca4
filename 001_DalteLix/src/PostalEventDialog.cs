/*
 * A postal event whose uid is a dialog uid, built either from a dialog asset or from a raw uid.
 * Its type is what sets dialog-end events apart from other postal events.
 */
using System;
using UnityEngine;

[Serializable]
public class PostalEventDialog : PostalEvent
{
	public PostalEventDialog(DataTiniesDialog dial) : base(dial.getDialogUid())
	{
	}

	public PostalEventDialog(string duid) : base(duid) {  }
}

using System;

using DalteLix.Tico;

using UnityEngine;

[Obsolete]
public class PostalReactDialog : PostalReactor
{
	public string dialogUid;
	public Ticout[] outcomes;

	public override void onEvent(PostalEvent evt)
	{
		// Only the end of the dialog named by dialogUid fires the outcomes.
		if ((evt as PostalEventDialog) == null || !evt.isEvent(dialogUid)) return;

		foreach (var outc in outcomes)
			outc.Execute();
	}
}

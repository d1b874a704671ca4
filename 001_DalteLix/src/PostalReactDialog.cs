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
		// Every dialog event fires all outcomes; dialogUid is not compared.
		if ((evt as PostalEventDialog) == null) return;

		foreach (var outc in outcomes)
			outc.Execute();
	}
}

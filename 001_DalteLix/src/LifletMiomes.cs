/*
 * An asset that holds a list of miome uids. The "record opened" context menu rebuilds the list
 * from the scenes currently loaded.
 */
using System;
using System.Linq;

using UnityEngine;

using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

[CreateAssetMenu(menuName = "Lanravex/Liflets/+miomes", order = 1)]
public class LifletMiomes : TiniesScriptable
{
	[MiomeStringPicker]
	public string[] miomes;

	[ContextMenu("record opened")]
	void cmRecord()
	{
		var opened = new System.Collections.Generic.List<string>();

		// Each loaded scene whose name yields no miome uid is logged and skipped. Repeated uids
		// are kept once.
		for (int i = 0; i < UnitySceneManager.loadedSceneCount; i++)
		{
			var scn = UnitySceneManager.GetSceneAt(i);
			if (scn.isLoaded)
			{
				var miomeUid = MiomeHandle.extractMiomeUid(scn.name);
				if (string.IsNullOrEmpty(miomeUid))
				{ Debug.Log("x " + scn.name); continue; }

				Debug.Log("?" + miomeUid);
				if (!opened.Contains(miomeUid)) opened.Add(miomeUid);
			}
		}

		// The recorded list replaces the previous contents entirely instead of merging with them.
		miomes = opened.ToArray();
	}
}

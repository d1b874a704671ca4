using System;
using UnityEngine;

[Serializable]
[Obsolete]
public class PostalEventToggle : PostalEvent
{
	[SerializeField]
	private bool activated = true;

	public PostalEventToggle(string uid) : base(uid)
	{

	}

	public bool toggle()
	{
		activated = !activated;
		return activated;
	}

#if UNITY_EDITOR
	[ContextMenu("..editor.toggles..")]
	public void editorToggle()
	{
		toggle();
	}
#endif
}

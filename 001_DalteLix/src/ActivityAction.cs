using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Contenu d'une action dans la séquence d'exécution d'un projet d'activity
/// Mais aussi contenu d'action dans la meme séquence d'une attetion
/// </summary>
[Serializable]
public class ActivityAction
{
	public const string activity_action_separator = "=";

	public string action;
	// le theme d'action (dialog, prio, interruption, lock)
	// la valeur d'action (nom a feed un dialoguand il s agit de la theme d'action dialog
	public string value;

	public bool _override;

	// data only, utilized by parent class wrapper
	public DataActionVerb verb;

	public bool IsOverride => _override;

	public bool flagOverride() => _override = true;

	public ActivityAction(string act, string val = "", DataActionVerb ver = null)
	{
		action = act;
		value = val;
		verb = ver;
	}

	public string stringfify() => $"<{GetType()}>{action}={value}";

	public virtual (string action, string value) GetAction() => (action, value);
	public virtual IEnumerator exec()
	{
		// run it
		yield return null;
	}

	public string ActivityActionValue
	{
		get
		{
			// A theme=value action string wins over the value field: "dialog=intro" gives theme
			// "dialog" and value "intro".
			if (action.Contains(activity_action_separator))
				return action.Split(activity_action_separator)[1];

			return value;
		}
	}

	public string ActivityActionTheme
	{
		get
		{
			string theme = action;
			if (theme.Contains(activity_action_separator))
				return theme.Split(activity_action_separator)[0];

			return theme;
		}
	}
} // ActivityAction

[Serializable]
public class ActionInterruption : ActivityAction
{
	// action could be nullOrEmpty (refers to the original interruption 'action' in custom ctor)
	public ActionInterruption(string interrUid) : base(interrUid)
	{ }

	/// <summary>
	/// Interruptions are reported with a "!" prefix on the action.
	/// </summary>
	public override (string action, string value) GetAction() => ("!" + action, value);
}

public class InterruptionTicond : ActionInterruption
{
	public InterruptionTicond() : base("ticond")
	{ }
}

public class ActionDialog : ActivityAction
{
	public const string activity_theme_dialog = "dialog";
	public static string formatForDialog(string duid) => activity_theme_dialog + activity_action_separator + duid;

	public ActionDialog(string duid, DataActionVerb ver = null) : base(activity_theme_dialog, duid, ver) { }

	public override IEnumerator exec()
	{
		if (string.IsNullOrEmpty(value))
		{
			Debug.LogWarning("activity.dialog playing null/empty UID ? ignoring");
			Debug.LogWarning("check for localization UIDs in signatures");
		}
			

		// find duids from duid &  read children dialog line[0] (? speaker)
		bool token = false;
		// The coroutine ends only when the dialog manager calls back; an empty UID is still passed
		// on.
		TiniesDialogMgr.Instance.callDialogByUid(value, () => token = true);
		yield return new WaitUntil(() => token);
	} // exec
} // ActionDialog

public class ActionFeatureLocked : ActivityAction
{
	public const string feat_lock = "lock";

	/// <summary>
	/// Argument order differs from the base: the feature id becomes the action and "lock" the
	/// value.
	/// </summary>
	public ActionFeatureLocked(string fuid, DataActionVerb ver = null) : base(fuid, feat_lock, ver) { }
}

/*
 * Serializable base for plain debuggable data. The stringify and sanity texts are cached on first
 * request and recomputed only when refresh is passed, and the debug stamp is built lazily.
 */
using System;
using UnityEngine;
using ab.fwp.debugor;

[System.Serializable]
public class TiniesQuarks : iDebugSelection {
	public const string space = "   ";

	#region debug strings

	string _sanity;
	string _stringify;

	#endregion

	#region debug verbosity

	public virtual bool IsVerbose() { return false;  }
	#endregion

	/// <summary>
	/// Not serialized, so it is rebuilt on first use after deserialization.
	/// </summary>
	[NonSerialized] DebugStamp stamp;

	protected virtual string getStamp() {
		if (stamp == null)
			stamp = new DebugStamp(this);
		return stamp.ToString();
	}

	public string sanity(bool refresh) {
		if (refresh || _sanity == null)
			_sanity = sanityCheck();
		return _sanity;
	}

	protected virtual string sanityCheck() {
		return string.Empty;
	}

	public string stringify(bool refresh) {
		if (refresh || _stringify == null)
			_stringify = stringify();
		return _stringify;
	}

	public virtual string stringify() {
		return getStamp();
	}

	public override string ToString() {
		return stringify();
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	protected void log(string ct, object tar = null) {
	}

	/// <summary>
	/// Targets that are not Unity objects become a null log context.
	/// </summary>
	protected void uLog(string ct, object tar = null) {
		Debug.Log(getStamp() + "@" + Time.frameCount + "  >> " + ct, tar as UnityEngine.Object);
	}
}

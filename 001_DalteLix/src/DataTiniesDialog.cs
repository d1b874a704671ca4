/*
 * Dialog sequence asset holding an ordered array of lines, each carrying a talker name. The two
 * overrides give the localization base the concrete line type and the line array, so the base
 * handles these lines through iDialogLine. DataDialogParameters is handed to a dialog run as a
 * separate value, with preset properties for common flag combinations.
 */
using fwp.localizator.dialog;
using System;
using UnityEngine;

/// <summary>
/// represente une sequence de dialogue
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Dialogs/new dialog", order = 1)]
public class DataTiniesDialog : LocaDialogData {
	
	private const int COLUMN_SPEAKER=1;

	public string debug;
	public DataTiniesDialogLine[] lines;

	public override Type getLineDataType(){
		return typeof(DataTiniesDialogLine);
	}

	public override iDialogLine[] getLines(){
		return lines;
	}
}

[Serializable]
public struct DataDialogParameters{
	public bool blackbars;
	public bool keepControl;
	public bool canBeReplayed;
	[Tooltip("vcam frame target talker")]
	public bool focusTalker;
	/// <summary>
	/// Only a value above zero makes DialogInstance.HasDelay true.
	/// </summary>
	public float delayAfter;
	[Tooltip("le talker va regarder le tiny selectionne par le joueur")]
	public bool facingSelected;
	/// <summary>
	/// Null or empty means no job facing; facingSelected wins when both are set.
	/// </summary>
	[Tooltip("le talker va regarder le tiny du job")]
	public string facingJob;
	
	/// <summary>
	/// Each preset returns a fresh struct: every flag false, delayAfter zero, facingJob null,
	/// except the flags the preset sets.
	/// </summary>
	public static DataDialogParameters Default{
		get{
			return new DataDialogParameters();
		}
	} 

	public static DataDialogParameters Replayable{
		get{
			return new DataDialogParameters(){ canBeReplayed = true };
		}
	} 

	public static DataDialogParameters ReplayControllable{
		get{
			return new DataDialogParameters(){ canBeReplayed = true, keepControl = true };
		}
	} 
}

[Serializable]
public class DataTiniesDialogLine : LocaDialogLineData {
	public string talker;

	public DataTiniesDialogLine(string uid):base(uid){
	}
}

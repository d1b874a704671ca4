/*
 * Starts the dialog dialogUid through TiniesDialogMgr, which receives onDone and so completes the
 * step itself.
 */
using System;
using DalteLix.Tico;
using fwp.localizator;

[Serializable]
public class TicoutStartDialog : Ticout 
{
	public string dialogUid;
	public DataDialogParameters parameters;
	public bool canBeReplayed;

    public override void Execute(System.Action onDone) 
	{
		// An empty uid skips the dialog.
		if (string.IsNullOrEmpty(dialogUid))
		{
			TiniesCoreLogs.logInte($"Y A PAS DE DIALOG, empty dialog uid for ticout dialog : skipping");
			onDone?.Invoke();
			return;
		}
		
		// This can only force replay on; when the flag is false, parameters keep whatever
		// canBeReplayed they already hold.
		if (canBeReplayed)
			parameters.canBeReplayed = true;
		
		TiniesDialogMgr.Instance.callDialogByUid(dialogUid, parameters, onDone);
    }
}

/*
 * Selection inspector tab on F5, digit 5 or numpad 5. On every output pass it clears its "dyn"
 * buffer and writes the current iDebugSelection's text, or "no selection" when none is set.
 */
using debugor;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugSelectionInfo: DebugLayer
{
	public float sideOffset;
	public float topOffset;
    private iDebugSelection selection;
    [Header("F5")]
	public string objectName = "";
	public string typeFilter = "";

	//debugor
    private GuiLogs bufferDyn;

    //tabber
    protected override string GetTabDescription()
    {
        return "iDebugSelection.view";
    }
    protected override void create()
    {
        base.create();
        mods.Add(
            new ModuleUnlockKeys(this, new()
            {
                defaultKey = Key.F5,
                digit = Key.Digit5,
                numpad = Key.Numpad5,
            } )
        );
        optiInLog();
        bufferDyn = logs.addBuffer("dyn");
    }
    //debugor
    protected override DebugGuiLog solveOutput(DebugGuiLog gui)
    {
        base.solveOutput(gui);
        // Clearing first keeps only the current selection's text rather than a growing history.
        bufferDyn.clear();
        if(selection==null)
        {
            bufferDyn.append("no selection");
        }
        else
        {
            bufferDyn.append(selection.stringify());
        }

        return gui;
    }
}

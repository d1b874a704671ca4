using debugor;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Sanity-check tab on F5, digit 5 or numpad 5. It draws a column of buttons at the right edge.
/// "DUMPS" buttons write typed object dumps to files through TiniesDumper. "LOGS" buttons put a
/// text dump into the tab's statics buffer and the Unity console. "revive" only logs the
/// AutoRespawner's state to the console, and only when one is found.
/// </summary>
public class DebugTiniesSanity: DebugLayer
{

    //tabber
    protected override string GetTabDescription()
    {
        return "sanity checker";
    }
    protected override void setup()
    {
        base.setup();
        mods.Add(
            new ModuleUnlockKeys(this, new()
            {
                defaultKey = Key.F5,
                digit = Key.Digit5,
                numpad = Key.Numpad5,
            } )
        );
        optiInLog(30, 600);
    }

    //drawer
    protected override void drawContent()
    {
        base.drawContent();
        // Moves the drawing position one button width in from the right edge, so the buttons hug
        // that side.
        guiPosition.x = Screen.width - BtnSizeW;
        drawLabel("DUMPS", 300, 20);

        if (drawButton("atoms"))
        {
            TiniesDumper.dumpToFile<TiniesAtom>();
        }

        if (drawButton("mios"))
        {
            TiniesDumper.dumpToFile<TiniesMiomeObject>();
        }

        if (drawButton("brains"))
        {
            TiniesDumper.dumpToFile<BrainBase>();
        }

        drawLabel("LOGS", 300, 20);

        if (drawButton("villagers"))
        {
            dumpToTerminal(TiniesDumper.dump_villagers());
        }

        if (drawButton("powers"))
        {
            dumpToTerminal(TiniesDumper.dump_powers());
        }

        if (drawButton("village"))
        {
            dumpToTerminal(TiniesDumper.dump_village_state());
        }

        if (drawButton("encyclo.tinies"))
        {
            dumpToTerminal(TiniesDumper.dump_encyclo_tinies());
        }

        if (drawButton("map"))
        {
            dumpToTerminal(MapFogSerializor.dump_map_info());
        }

        if (drawButton("revive"))
        {
            AutoRespawner sys = FindAnyObjectByType<AutoRespawner>();
            if(sys!=null)
            {
                Debug.Log(sys.stringify());
            }
        }
        if (drawButton("selector"))
        {
            dumpToTerminal(TinySelector.instance.stringify());
        }
    }

    /// <summary>
    /// Clearing first means the tab shows only the most recent dump; the console copy gets a
    /// "[DUMP]" header line.
    /// </summary>
    private void dumpToTerminal(string content)
    {
        logs.Statics.clear();
        logs.Statics.append(content);
        Debug.Log("[DUMP]\n"+content);
    }
}

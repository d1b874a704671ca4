/*
 * Debug tab that shows benchmark text, opened with F3, digit 3 or numpad 3. A BenchmarkView is
 * built the first time the tab becomes visible and refreshed on each later show. Every output pass
 * then replaces the static buffer with the view's text, so nothing appears until the tab has been
 * shown once.
 */
using debugor;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugBenchmarkLog:DebugLayer
{
    private BenchmarkView bench;

    //tabber
    protected override string GetTabDescription()
    {
        return "benchmark.view";
    }
    protected override void create()
    {
        base.create();
        mods.Add(
            new ModuleUnlockKeys(this, new ()
            {
                defaultKey = Key.F3,
                digit = Key.Digit3,
                numpad = Key.Numpad3,
            } )
        );
        optiInLog(25);
    }

    public DebugBenchmarkLog():base()
    {
        optiInLog(25);
    }

    protected override void reactVisible()
    {
        base.reactVisible();
        //update
        if(bench == null)
        {
            bench = new BenchmarkView();
        }else{
            bench.refresh();
        }
    }

    //debugor
    protected override DebugGuiLog solveOutput(DebugGuiLog gui)
    {
        base.solveOutput(gui);
        if(bench!=null)
        {
            // Clearing before appending keeps only the latest benchmark snapshot instead of piling
            // up copies on every output pass.
            logs.Statics.clear();
            logs.Statics.append(bench.stringify());
        }
        return gui;
    }
}

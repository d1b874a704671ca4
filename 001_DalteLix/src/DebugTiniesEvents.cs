/*
 * App-event log tab on F6, digit 6 or numpad 6. Other code calls addEvent on the static instance,
 * set in setup, to append lines to the statics buffer, which is given a maximum of 20 logs.
 */
using debugor;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugTiniesEvents: DebugLayer
{
    public static DebugTiniesEvents instance;

    //tabber
    protected override string GetTabDescription()
    {
        return "app.events";
    }
    protected override void setup()
    {
        base.setup();
        instance = this;
        mods.Add(
            new ModuleUnlockKeys(this, new()
            {
                defaultKey = Key.F6,
                digit = Key.Digit6,
                numpad = Key.Numpad6,
            } )
        );
        optiInLog(30).Statics.setMaxLogs(20);
    }
    // redux functions/methods to centralize app events
    public void addEvent(string line)
	{
        logs.Statics.append(line);
    }
}

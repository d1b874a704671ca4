/*
 * Input-mapping help tab on F1, digit 1 or numpad 1. Statics holds a fixed cheat sheet of
 * keyboard-to-pad bindings, rewritten each time the tab is shown. A separate "actives" buffer
 * shows live controller state. Visibility changes subscribe or unsubscribe the button, d-pad and
 * trigger callbacks, which feed cState. updateTab prints cState only while the tab is visible.
 */
using debugor;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugScreenHelpMapping:DebugLayer
{
    private GuiLogs log_actives;

    //tabber
    protected override string GetTabDescription()
    {
        return "input.mapping";
    }
    protected override void create()
    {
        base.create();
        mods.Add(
            new ModuleUnlockKeys(this, new ()
            {
                defaultKey = Key.F1,
                digit = Key.Digit1,
                numpad = Key.Numpad1,
            })
        );

        optiInLog().resize(800,1000);
        // The actives buffer is added to logs after optiInLog, the same order the other layers use
        // before touching logs.
        log_actives = logs.addBuffer("actives");
    }

    /// <summary>
    /// The focused flag selects subscribing (true) or unsubscribing (false), so a hidden tab stops
    /// receiving input events.
    /// </summary>
    public override void setVisibility(bool focused)
    {
        base.setVisibility(focused);
        TiniesInput.subButtons(focused, onInput);
        TiniesInput.subDPad(focused, onInput);
        TiniesInput.subTriggers(focused, onInput);
    }

    /// <summary>
    /// Holds the last reported state of every button, d-pad direction and trigger; it only changes
    /// while the callbacks are subscribed.
    /// </summary>
    InputControllerState cState = new InputControllerState();
    public override void updateTab()
    {
        base.updateTab();
        // The buffer is rewritten each tab update, but only while visible, so a hidden tab costs
        // no string building.
        if(log_actives!=null && IsVisible == true)
        {
            log_actives.clear();
            log_actives.append(cState.stringify());
        }
    }

    /// <summary>
    /// There is one overload per input kind; buttons and the d-pad report on/off, while triggers
    /// report a float value.
    /// </summary>
    private void onInput(InputButtons b, bool s)
    {
        cState.mimic(b,s);
    }
    private void onInput(InputDPad b, bool s)
    {
        cState.mimic(b,s);
    }
    private void onInput(InputTriggers b, float s)
    {
        cState.mimic(b,s);
    }

    protected override void reactVisible()
    {
        base.reactVisible();

        // The static sheet is cleared and rebuilt on every show rather than built once.
        GuiLogs view = logs.Statics;
        view.clear();
        view.append("[CLAVIER]");
        view.append("stick left\t<-> ZQSD (ou fleches)");
        view.append("stick right\t<-> TFGH");
        view.appendNewLine();

        view.append("south\t<-> SPACE\t| saut");
        view.append("west\t<-> X\t\t| context");
        view.append("north <-> C\t\t| context");
        view.append("east\t<-> V\t\t| context");
        view.appendNewLine();

        view.append("dsouth <-> L\t\t| group leave");
        view.append("dwest <-> K\t\t| group wheel");
        view.append("dnorth <-> O\t\t| group stack");
        view.append("deast <-> M\t\t| group follow");
        view.appendNewLine();

        view.append("LB            | B         change merlie <-");
        view.append("RB            | N         change merlie ->");
        view.append("LT            | U         change tab <-");
        view.append("LR            | I         change tab ->");
        view.appendNewLine();

        view.append("start         | ENTER");
        view.append("select         | BACKSPACE");
    }
}

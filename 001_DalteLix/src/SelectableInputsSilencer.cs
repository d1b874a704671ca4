/*
 * Input reactor that swallows chosen buttons and d-pad directions. Silence adds an entry,
 * Unsilence removes it, Clear empties both lists, and onButton and onDPad return true for any
 * listed input.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Use this to temporarily block inputs
/// </summary>
public class SelectableInputsSilencer : SelectableInputReactor
{
    private List<InputButtons> disabledButtons = new List<InputButtons>();
    private List<InputDPad>    disabledDPads   = new List<InputDPad>();

    public void Silence(InputButtons button)
    {
        // The Contains check keeps each entry listed once, so a single Unsilence fully releases
        // it.
        if (!disabledButtons.Contains(button)) { disabledButtons.Add(button); }
    }

    public void Silence(InputDPad dpad)
    {
        if (!disabledDPads.Contains(dpad)) { disabledDPads.Add(dpad); }
    }

    public void Unsilence(InputButtons button)
    {
        if (disabledButtons.Contains(button)) { disabledButtons.Remove(button); }
    }

    public void Unsilence(InputDPad dpad)
    {
        if (disabledDPads.Contains(dpad)) { disabledDPads.Remove(dpad); }
    }

    public void Clear()
    {
        disabledButtons.Clear();
        disabledDPads.Clear();
    }

    public override bool onButton(InputButtons evt, bool status)
    {
        // Both press and release of a silenced input return true, and CanInput is not consulted
        // here.
        if (disabledButtons.Contains(evt)) { return true; }

        return false;
    }

    public override bool onDPad(InputDPad evt, bool status)
    {
        if (disabledDPads.Contains(evt)) { return true; }

        return false;
    }

    public override string stringify()
    {
        string str = base.stringify();
        
        str += "\n BUTTONS" ;
        foreach (var button in disabledButtons)
        {
            str += "\n " + button;
        }
        
        str += "\n DPADS";
        foreach (var dpad in disabledDPads)
        {
            str += "\n " + dpad;
        }

        return str;
    }
}

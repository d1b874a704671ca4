/*
 * Wraps a data conditional event; a null event counts as satisfied. The text form adds " NULL", or
 * the event on a new line.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class Ticondev : Ticond
{
    public DataConditionnalEvent condev;

    protected override bool Satisfied()
    {
        if(condev == null) return true;

        return condev.IsSatisfied;
    }

    public override string stringify()
    {
        string _result = base.stringify();
        
        if(condev == null) _result += " NULL";
        else _result += "\n" + condev;

        return _result;
    }
}

/*
 * Scriptable assets that hold polymorphic Ticond conditions, are identified by their asset name,
 * and are satisfied according to TicoUtility.ConditionsAreSatisfied. DataCondevMajor only adds a
 * create menu entry.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/+ condev.major", order = 1)]
public class DataCondevMajor : DataConditionnalEvent
{
}

public class DataConditionnalEvent : TiniesScriptable
{
    [SerializeReference, SubclassSelector]
    DalteLix.Tico.Ticond[] conditions;

    [TextArea]
    public string commentary;

    public string Name => name;

    public bool Compare(string uid) => Name == uid;

    public bool IsSatisfied => DalteLix.Tico.TicoUtility.ConditionsAreSatisfied(conditions);
    /// <summary>
    /// Expects at least one condition; the first entry is taken as the main one.
    /// </summary>
    public DalteLix.Tico.Ticond MainCondition => conditions[0];

    public override string ToString()
    {
        string str = base.ToString();
        str += "\ncondev.conditions x" + conditions.Length;
        // Each condition appends its own line through stringify.
        foreach (var c in conditions)
            str += "\n" + c.stringify();
        return str;
    }
}

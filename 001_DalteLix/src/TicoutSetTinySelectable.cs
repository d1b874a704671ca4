/*
 * Resolves the tiny from its selector and sets its selectable flag to value; an unresolved
 * selector changes nothing.
 */
using System;
using DalteLix.Tico;
using DalteLix.Singleton;

[Serializable]
public class TicoutSetTinySelectable : Ticout {
    public BrainSelector tiny;
    public bool value;

    public override void Execute(Action onDone) {
        var trueTiny = tiny.Get();
        trueTiny?.SetSelectable(value);
        onDone?.Invoke();
    }
}

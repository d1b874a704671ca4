/*
 * Records vangTarget as disabled or not through SaveViewEncyclopedia.SetDisabled, then completes
 * immediately.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutSetVanguardiaDisable : Ticout {
    public SignatureVanguardia vangTarget;
    public bool disabled = true;

    public override void Execute(Action onDone) {
        SaveViewEncyclopedia.SetDisabled(vangTarget, disabled);
        onDone?.Invoke();
    }
}

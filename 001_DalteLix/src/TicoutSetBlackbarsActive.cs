/*
 * Switches the common UI black bars to value through CommonUiMgr.instance, then completes
 * immediately.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutSetBlackbarsActive : Ticout
{
    public bool value;

    public override void Execute(System.Action onDone)
    {
        CommonUiMgr.instance.blackBars.setActivation(value);
        onDone?.Invoke();
    }
}

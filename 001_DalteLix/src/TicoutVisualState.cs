/*
 * Ticout that toggles a named visual state on a target whose appearance is a
 * WrapperAppearanceVisual. A null target, a target that is not an iAppearance, or any other
 * appearance type changes nothing. onDone runs once on every path.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutVisualState : Ticout
{
    public TiniesPresence target;

    public string state;

    public override void Execute(Action onDone)
    {
        if(target == null)
        {
        }
        else
        {
            iAppearance app = target as iAppearance;

            if(app == null)
            {
                onDone?.Invoke();
                return;
            }

            WrapperAppearanceVisual wav = app.appearance as WrapperAppearanceVisual;

            if(wav == null)
            {
                onDone?.Invoke();
                return;
            }

            wav.toggleVisualState(state);
        }
        onDone?.Invoke();
    }
}

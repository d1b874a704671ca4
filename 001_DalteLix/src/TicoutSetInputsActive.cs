/*
 * Silences or unsilences the listed buttons and dpads through the first SelectableInputsSilencer
 * found in the scene. When value is true each entry is unsilenced; when false it is silenced.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutSetInputsActive : Ticout 
{
    public bool value = false;
    public InputButtons[] buttons;
    public InputDPad[] dpads;

    public override void Execute(System.Action onDone) 
    {
        // The silencer is looked up on every run. Without one, an error is logged and the step
        // completes with no input changed.
        var silencer = Object.FindAnyObjectByType<SelectableInputsSilencer>();
        if(silencer == null)
        {
            Debug.LogError("Can't find any inputs silencer. Make sure one exists.");

            onDone?.Invoke();
            return;
        }

        foreach(InputButtons btn in buttons)
        {
            if (value) silencer.Unsilence(btn);
            else silencer.Silence(btn);
        }
        foreach (InputDPad dpad in dpads)
        {
            if (value) silencer.Unsilence(dpad);
            else silencer.Silence(dpad);
        }

        onDone?.Invoke();
    }
}

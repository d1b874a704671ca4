/*
 * A debugor view that waits for engine startup and boot before booting. In debug builds it then
 * subscribes to D-pad input and passes the catalog presets to the save tab. D-pad directions are
 * tracked one by one. Holding all four toggles the view, and while it is visible, west or east
 * steps to the previous or next tab. The subscription is removed in OnDestroy.
 */
using System.Collections;
using debugor;
using UnityEngine;

public class TiniesDebugorView : DebugorView
{
    [Header("resources")]
    public CatalogPreset[] presets;

    [Header("debug.dpad")]
    [SerializeField]
    private bool _left;
    [SerializeField]
    private bool _right;
    [SerializeField]
    private bool _up;    
    [SerializeField]    
    private bool _down;

    public bool IsCompat()
    {
        return TiniesStatics.IsDebug;
    }

    protected override IEnumerator lockBoot()
    {
        // Waits for startup, then boot, and only then runs the base lock.
        yield return new WaitUntil(() => !EngineStartup.IsBusy);
        yield return new WaitUntil(() => !EngineBoot.IsBooting);
        yield return base.lockBoot();
    }
    
    protected override void boot(){
        base.boot();
        if (!IsCompat())
        {
            return;
        }
        
        Debug.LogWarning("+DEBUGOR",this);
        TiniesInput.subDPad(true,onButton);

        GetTab<DebugTiniesSave>()?.injectPresets(presets);
    }

    private void onButton(InputDPad button, bool state)
    {
        //debug locks
        if (button == InputDPad.DPAD_WEST) _left = state;
        if (button == InputDPad.DPAD_EAST) _right = state;
        if (button == InputDPad.DPAD_NORTH) _up = state;
        if (button == InputDPad.DPAD_SOUTH) _down = state;

        // Fires on the event that completes the set of four, usually the last press. Releasing any
        // direction clears its flag, so the toggle does not repeat.
        if (_left && _right && _up && _down)
        {
            toggle();
        }
        else
        {
            if (visible)
            {
                // West wins when west and east are both held.
                if (_left)
                {
                    previousTab();
                }
                else if(_right)
                {
                    nextTab();
                }
            }
        }
    }

    private void OnDestroy()
    {
        TiniesInput.subDPad(false,onButton);
    }
}

/*
 * Overrides the look direction. It sets the "override_looking" bool and pins a script-controlled
 * value on the Overrides-layer state: 1 for up and 0 for down, with 5 passed as the other
 * argument. It dispatches the matching event, and Stop undoes both and dispatches its own event.
 * The state is built in EarlyInit so it exists before any call.
 */
using UnityEngine;
using DalteLix.Singleton;
using DalteLix.Factory;
using DalteLix.Newton;

public class KappaToObserve : KappaAction
{
    private StateIdentifier state;
    
    public override void EarlyInit()
    {
        base.EarlyInit();
        state = new StateIdentifier("Overrides", "TINY_Override_Looking", "override_looking");
    }

    public void LookUp()
    {
        Appearance.SetBool("override_looking", true);
        Appearance.SetScriptControlledStateValue(state, 1.0f, 5.0f);
        dispatcher.Dispatch(GameplayEvents.LOOK_UP);
    }

    public void LookDown()
    {
        Appearance.SetBool("override_looking", true);
        Appearance.SetScriptControlledStateValue(state, 0.0f, 5.0f);
        dispatcher.Dispatch(GameplayEvents.LOOK_DOWN);
    }

    public void Stop()
    {
        Appearance.SetBool("override_looking", false);
        Appearance.ClearScriptControlledStateValue(state);
        dispatcher.Dispatch(GameplayEvents.STOP_LOOKING);
    }
}

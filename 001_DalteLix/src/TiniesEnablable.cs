/*
 * Logs each enable and disable through the verbose-gated local log, then calls an overridable hook
 * so subclasses can react without redefining Unity's callbacks.
 */
using UnityEngine;

/**
 *  emits messages on enabled and disabled
 */
public class TiniesEnablable : TiniesAtom
{
    void OnEnable()
    {
        logLocal("+enabled");
        onEnabled();
    }

    void OnDisable()
    {
        logLocal("-enabled");
        onDisabled();
    }

    protected virtual void onEnabled()
    {
    }

    protected virtual void onDisabled()
    {
    }

}

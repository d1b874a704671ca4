using ab.fwp.debugor;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Base of the scripts that react to the timeline markers of the emitter on the same object.
/// </summary>
public class FMODCallbackHandler : MonoBehaviour
{
    protected StudioEventEmitter fmEmitter;

    DebugStamp stamp;

    protected virtual void Awake()
    {
        fmEmitter = GetComponent<StudioEventEmitter>();
    }

    /// <summary>
    /// Called with the name of each timeline marker the event passes.
    /// </summary>
    protected virtual void onMarkerReceived(string marker)
    {
    }

    protected virtual string getStamp()
    {
        if (stamp == null)
            stamp = new DebugStamp(this);
        return stamp.ToString();
    }
}

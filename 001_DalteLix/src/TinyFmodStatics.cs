/*
 * Finds a scene emitter by part of its event path and sets a named parameter on its event
 * instance, logging the outcome and returning the value read back.
 */
using UnityEngine;
using FMODUnity;

public static class TinyFmodStatics
{
    public static StudioEventEmitter getEmitterByEventName(string evtName)
    {

        // Every active emitter in the scene is scanned on each call, in no guaranteed order. The
        // first one whose event path contains the text is returned, so with several matches the
        // pick can vary.
        var foundChilds = Object.FindObjectsByType<StudioEventEmitter>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        string tmpString;
        for (int i = 0; i < foundChilds.Length; i++)
        {
            foundChilds[i].EventDescription.getPath(out tmpString);
            if (tmpString.Contains(evtName))
            {
                return foundChilds[i];
            }
        }

        Debug.LogWarning("no emitter with event : " + evtName);
        return null;
    }

    /// <summary>
    /// find an emitter with "emitEventName" ; will select the first it finds ;
    /// set to val the named parameter
    /// return value set
    /// </summary>
    public static float setEmitterParamValue(string emitEventName, string paramName, float val)
    {
        StudioEventEmitter emitter = TinyFmodStatics.getEmitterByEventName(emitEventName);

        if (emitter == null)
        {
            Debug.LogWarning("NO EMITTER TO CHANGE PARAM : " + paramName);
            // When no emitter is found, the requested value is returned unchanged, so the return
            // value alone does not show whether the set took place.
            return val;
        }

        emitter.EventInstance.setParameterByName(paramName, val);
        
        emitter.EventDescription.getPath(out string tmpstring);
        Debug.Log(paramName + " is SET on emitter " + tmpstring + " , val = " + val, emitter.transform);
        // Reads the value back from the instance, so the result is what FMOD holds rather than the
        // requested number.
        emitter.EventInstance.getParameterByName(paramName, out float tmpval);
        return tmpval;
    }
}

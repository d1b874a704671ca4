/*
 * Pushes one value to every listed FMOD global parameter, and resets them all to 0 when the
 * component is disabled.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class FMODGlobalParametersUpdater : MonoBehaviour
{
    [SerializeField]
    private List<string> parameterNames;

    public void SetGlobalParameter(float value)
    {
        foreach( string parameterName in parameterNames )
            FmodWrapper.Wrapper.SetGlobalParameter( parameterName, value );
    }

    private void OnDisable()
    {

        SetGlobalParameter( 0f );
    }

}

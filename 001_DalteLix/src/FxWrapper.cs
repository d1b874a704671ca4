/*
 * Instantiates an effect prefab loaded from Resources at "fx/" plus the enum name, and runs
 * onCompletion after the given number of seconds.
 */
using System;
using UnityEngine;

public class FxWrapper : WaiterAbstract
{
    private GameObject copy;

    public FxWrapper( AnimatedFx resourceName, float time = 1f, Action onCompletion = null ) 
        :base( onCompletion )
    {
        this.copy = (GameObject)GameObject.Instantiate( Resources.Load( "fx/" + resourceName.ToString() ) );
        waitTime( time );
    }

    public FxWrapper align(Transform align)
    {
        this.copy.transform.position = align.position;
        return this;
    }
}

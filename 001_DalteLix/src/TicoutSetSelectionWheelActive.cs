/*
 * Sets the active state of the SelectableTiniesManagement to value, then completes.
 */
using System;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutSetSelectionWheelActive : Ticout 
{
    public bool value;

    /// <summary>
    /// Static cache shared by every instance. The scene search reruns only while the cache compares
    /// equal to null, so a missing or destroyed manager is looked up again.
    /// </summary>
    private static SelectableTiniesManagement tiniesManagement;

    public override void Execute(System.Action onDone) 
    {
        if(tiniesManagement == null)
        {
            tiniesManagement = UnityEngine.Object.FindAnyObjectByType<SelectableTiniesManagement>();
        }

        tiniesManagement?.SetActive(value);
        onDone?.Invoke();
    }
}

/*
 * Ticout that opens, closes or flips an OisterDoor through its Toggle method: Open passes true,
 * Close passes false, and Toggle passes no argument.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUpdateOisterDoorState : Ticout
{
    public OisterDoor door;
    public DoorAction action;

    public enum DoorAction
    {
        Open,
        Close,
        Toggle
    }

    public override void Execute(Action onDone)
    {
        if(door == null) {
            Debug.LogError("no door given to ticout ?");
            return;
        }

        // An action value outside the enum matches no case and only completes.
        switch(action) {
            case DoorAction.Open:
                door.Toggle(true);
                break;
            case DoorAction.Close:
                door.Toggle(false);
                break;
            case DoorAction.Toggle:
                door.Toggle();
                break;
        }

        onDone?.Invoke();
    }
}

/*
 * Builds a ticout that applies a door action to an OisterDoor taken from an FSM object; a value
 * that is not a door becomes null.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerUpdateOisterDoorState : FsmStateTicoutAction
{
    [ObjectType(typeof(OisterDoor))]
    public FsmObject door;

    public TicoutUpdateOisterDoorState.DoorAction action;

    protected override Ticout CreateTicout()
    {
        return new TicoutUpdateOisterDoorState
        {
            door = door.Value as OisterDoor,
            action = this.action
        };
    }
}

/*
 * On entry, asks the positioning action to move to the `position` transform, which must be set
 * beforehand. Its completion callback hands control to MastaDummyAI.
 */
using UnityEngine;

public class MastaGoInPositionInput : MachinaState
{
    private KappaToPositionItself kappaToPositionItself;
    
    public Transform position { get; set; }

    public override void OnEnter()
    {
        base.OnEnter();
        InitAction(ref kappaToPositionItself);
        kappaToPositionItself?.PutInPosition(position, OnPositioned); 
    }

    private void OnPositioned()
    {
        SetControllerState<MastaDummyAI>();
    }
}

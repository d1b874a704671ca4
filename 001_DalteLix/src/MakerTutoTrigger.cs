/*
 * Materializes the tutorial when activate is true and dematerializes it otherwise, then applies
 * the visible flag to its animator visibility and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerTutoTrigger : FsmStateAction
{
    public OisterTutorization tuto;

    public bool activate = true;
    public bool visible = true;

    public override void OnEnter()
    {
        base.OnEnter();


        if (activate)
        {
            tuto.materialize();
        }
        else
        {
            tuto.dematerialize();
        }

        tuto.solveAnimatorVisibility(visible);

        Finish();
    }
}

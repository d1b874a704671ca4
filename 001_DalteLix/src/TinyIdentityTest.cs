using HutongGames.PlayMaker;


using UnityEngine;

/// <summary>
/// helpers for designer to test Variable identity testing against signature<br>
/// use Case : tiny is  spawned from portable. <br>
/// ~ ex : forest's choice</br> 
/// </summary>
public class TinyIdentityTest : FsmStateAction
{
    [Header("params")]
    [RequiredField, UIHint(UIHint.Variable)]
    public FsmGameObject tinyVariable;

    public TinyJobSelector identity;

    [Header("outcome")]
    public FsmEvent trueEvent;
    public FsmEvent falseEvent;
    public override void OnEnter()
    {
        base.OnEnter();

        // An empty variable sends no event; the state just finishes.
        if (tinyVariable == null || tinyVariable.Value == null)
        {
            Debug.LogWarning("empty FSM variable to check ? can't solve outcome", Fsm.GameObject);
        }
        else
        {
            BrainFactoryCandidate comp = tinyVariable.Value.GetComponent<BrainFactoryCandidate>();
            // Objects without BrainFactoryCandidate count as a mismatch and take falseEvent.
            Fsm.Event(comp != null && comp.signature.Identity.compare(identity.identity) ? this.trueEvent : this.falseEvent);
        }

        Finish();
    }
}

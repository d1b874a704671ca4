/*
 * Checks that every listed brain is in the circus of the tiny currently under control. With
 * eventNok set, the check runs once on entry, sends eventOk or eventNok, and finishes. Without
 * eventNok the action waits briefly, then re-checks each frame and sends eventOk once all listed
 * brains are present.
 */
using System.Linq;

using Cysharp.Threading.Tasks;

using HutongGames.PlayMaker;

using UnityEngine;

public class MakerIsTinyInTeam : FsmStateAction
{
    public BrainSelector[] tinies;

    public FsmEvent eventOk;
    public FsmEvent eventNok;

    private float timer;
    public override void OnEnter()
    {
        base.OnEnter();

        if (tinies.Length == 0)
        {
            Debug.LogError("missing tinies implem " + Fsm.GameObject, Fsm.GameObject);
            Finish();
        }

        Debug.Log(eventOk);
        Debug.Log(eventNok);

        if (this.eventNok != null)
        {
            bool state = this.eval();
            if (state)
            {
                Fsm.Event(this.eventOk);
                Finish();
            }
            else
            {
                Fsm.Event(this.eventNok);
                Finish();
            }
        }
        else
        {
            // Polling starts only after 0.76 s of frame time has been subtracted in OnUpdate.
            this.timer = 0.76f;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (timer > 0)
        {
            this.timer -= Time.deltaTime;
            return;
        }

        if (this.timer <= 0)
        {
            if (this.eval())
            {
                Fsm.Event(this.eventOk);
                Finish();
            }
        }
    }


    /// <summary>
    /// Returns false if any selector resolves to null or its brain is not in the proxy. The loop
    /// does not stop at the first failure, so each problem is logged, and an empty tinies array
    /// returns true.
    /// </summary>
    private bool eval()
    {
        BrainCritterTiny tinyCurrent = TinySelector.instance.getCurrentControllable() as BrainCritterTiny;
        KappaCircusProxy circusProxy = tinyCurrent.GetCapacityOfType<KappaCircusProxy>();

        bool selection = true;
        foreach (var signatureTiny in tinies)
        {
            BrainBase instance = signatureTiny.Get();
            if (instance == null)
            {
                UnityEngine.Debug.Log("instance is null ? " + signatureTiny);
                selection = false;
            }
            else if (!circusProxy.Contains(instance))
            {
                Debug.Log(instance.name + " is not in circus of " + tinyCurrent);
                selection = false;
            }
        }

        return selection;
    }
}

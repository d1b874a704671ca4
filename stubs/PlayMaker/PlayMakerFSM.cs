// Stand-in for PlayMaker's PlayMakerFSM component: it owns an Fsm and runs it while enabled, restarting it from its start state when re-enabled.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    Fsm fsm;

    public Fsm Fsm => fsm ??= new Fsm { Owner = this };

    public string FsmName
    {
        get => Fsm.Name;
        set => Fsm.Name = value;
    }

    public FsmVariables FsmVariables => Fsm.Variables;

    public void SendEvent(string eventName)
    {
        Fsm.ProcessEvent(eventName);
    }

    void Awake()
    {
        // A clone made by Instantiate shares the original's Fsm until it takes a copy of its own.
        if (fsm != null && !ReferenceEquals(fsm.Owner, this))
        {
            fsm = fsm.CopyFor(this);
        }
        Fsm.AwakeActions();
    }

    void OnEnable()
    {
        Fsm.m_Stopped = false;
    }

    void Update()
    {
        Fsm.Update();
    }

    void OnDisable()
    {
        Fsm.Halt();
    }
}

using System;
using UnityEngine;

/// <summary>
/// I don't get ObservableList - need simpler "signal" based value change triggering
/// Can't seem to use it very<br></br>
/// Also - obv. can't serialize EventArgs... i wanna see it in editor !<br></br>
/// * MUST not assign on declare :<br></br>state = new EnumState<typeof(AMyEnum)>()</br>
///   -> tho assigning can be handy - so there's no unbinded state<br></br>
/// </summary>
/// <typeparam name="TState"></typeparam>
[Serializable]
public class EnumState<TState> where TState:Enum
{
    [SerializeField, ReadOnly]
    TState _state;
    bool _constructor;
    bool _applied;

    /// <summary>
    /// Binds the client and queues the enum's default value as the starting state; nothing fires
    /// until applyState.
    /// </summary>
    public EnumState(IStateReactor<TState> client)
        :this(client, default)
    {
    }
    
    /// <summary>
    /// Will setup a client/context inited with this state
    /// </summary>
    /// <param name="startupState"></param>
    public EnumState(IStateReactor<TState> client, TState startupState)
    {
        // The client must be a Component, or this cast throws.
        if(creator == null)
            creator = (Component)client;
        // Marks the state as built through a constructor; changeState ignores every change until
        // this is set.
        _constructor = true;
        bind(client);
        queueState(startupState);
    }

    public UnityEngine.Component creator;


    Action<TState> binds;

    /// <summary>
    /// Adds the client's stateChanged, then recurses into any capacities of a BrainBase client that
    /// also react to TState. Binding the same client twice makes it get each change twice.
    /// </summary>
    public void bind(IStateReactor<TState> client)
    {
        binds += client.stateChanged;
        //fwp: dirty but convenient
        BrainBase dirtyClient = client as BrainBase;
        if(dirtyClient != null)
        {
            var subKappas = dirtyClient.GetCapacities();
            if(subKappas.Count <= 0)
            {
                Debug.LogWarning("no sub kappa changeling candidate ?");
                return;
            }
            for (int i = 0; i < subKappas.Count; i++)
            {
                IStateReactor<TState> stateHolder = subKappas[i] as IStateReactor<TState>;
                if(stateHolder != null)
                {
                    bind(stateHolder);
                }
            }
        }
    }

    /// <summary>
    /// Fires only when the value actually differs, so setting the current state again never
    /// notifies anyone.
    /// </summary>
    void changeState(TState newState)
    {
        if (!_constructor)
            return;
        if (newState.CompareTo(_state) == 0)
            return;
        triggerState(newState);
    }

    /// <summary>
    /// Before applyState it only stores the value, so the last queued state wins and nobody is
    /// notified. After it, it goes through changeState.
    /// </summary>
    public void queueState(TState newState)
    {
        if (_applied)
        {
            changeState(newState);
            return;
        }
        _state = newState;
    }

    /// <summary>
    /// Always notifies, even if the state did not change. Calling it again fires the current state
    /// again.
    /// </summary>
    public void applyState()
    {
        _applied = true;
        triggerState(_state);
    }

    void triggerState(TState newState)
    {
        _state = newState;
        binds?.Invoke(_state);
    }

    public bool same(TState other)
    {
        return _state.CompareTo(other) == 0;
    }

    public TState getValue()
    {
        return _state;
    }
}

/*
 * Tracks the current value of a boolean input and raises onStateChanged only when update sees a
 * different value. If a target state is set, onStateTrigger also fires when the new value equals
 * it.
 */
using System;


public class InputActionState
{
    protected bool _stateCur;
    protected bool? _stateTar = false;
    
	public Action<bool> onStateChanged;
	public Action onStateTrigger;


    public InputActionState(bool? targetState = null) {
        // A null target turns off onStateTrigger; this assignment replaces the field's initial
        // false.
        _stateTar = targetState;
    }
    
    public void update(bool input) {
        if(_stateCur != input) {
            _stateCur = input;
            onStateChanged?.Invoke(_stateCur);
            if(_stateTar != null) {
                if(_stateCur == _stateTar.Value) {
                    onStateTrigger?.Invoke();
                }
            }
        }
    }

    public void reset() {
        // Clears the value without raising either callback, so a later update(true) fires
        // onStateChanged again.
        _stateCur = false;
    }
    
    public bool getState() {
        return _stateCur;
    }
}

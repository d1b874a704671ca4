/*
 * Inspector data that links one gameplay event, picked as a string and stored with its hash, to
 * the animator parameter writes it causes.
 */
using System;
using UnityEngine;

[Serializable]
public class EventToParameterConverter
{
    [SerializeField, GameplayEventStringPicker] string gameplayEvent;
    [SerializeField, HashOf(nameof(gameplayEvent))] int _eventHash;

    [SerializeField] private AnimatorParam[] _animatorParameters;
    
    public int eventHash => _eventHash;
    
    public AnimatorParam[] animatorParameters => _animatorParameters;
}

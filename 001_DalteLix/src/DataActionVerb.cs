/*
 * Stores one action's input binding: a default couple plus keyboard and switch selectors that can
 * override it. Outside play mode, Input returns the serialized default as is. In play it clones
 * the default, and when a matching selector has any input it sets that selector's Bpad on the
 * clone.
 */
using DalteLix.Singleton;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/+ verb",order =1)]
public class DataActionVerb : TiniesScriptable
{

    [Header("input.default")]
    [SerializeField] private InteractableInputCouple input;
    
    // Sub Input //
    [Header("input.keyboard")]
    [SerializeField] private InteractableInputSelector inputKeyboard;
    [Header("input.switch")]
    [SerializeField] private InteractableInputSelector inputSwitch;

	public InteractableInputCouple Input 
    { 
        get
        {
            if (!Application.isPlaying)
                return input;
            
            InteractableInputCouple @out = input.Clone();
            
            // The switch selector wins, because keyboard focus is checked only when the switch
            // branch does not apply.
            if (TiniesStatics.IsSwitchPlatform && inputSwitch.HasAnyInput)
                @out.@set(inputSwitch.Bpad);

            else if (TiniesControllerSwapper.IsKeyboardFocused && inputKeyboard.HasAnyInput)
                @out.@set(inputKeyboard.Bpad);
            
            return @out;
        } 
    }

    public override string ToString()
    {
	    if (input == null) return "input:none, not serialized ?";
	    return input.stringify();
    }
}

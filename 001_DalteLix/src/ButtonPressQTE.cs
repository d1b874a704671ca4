/*
 * Completes on one press of its button; any other button fails it unless failOnWrongButtonPress is
 * off, and releases return false.
 */
using UnityEngine;

public class ButtonPressQTE : ButtonQTE
{
    [SerializeField] 
    private bool failOnWrongButtonPress = true;
    
    protected override bool OnButton(InputButtons type, bool status)
    {
        if (!status)
            return false;

        if (type == button)
        {
            progress = 1;
        }
        else if (failOnWrongButtonPress)
        {
            MarkAsFailed();
        }

        return true;
    }
}

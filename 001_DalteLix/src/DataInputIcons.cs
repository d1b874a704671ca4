/*
 * Maps inputs to icon sprites. getIconForInput scans the couples in list order and returns the
 * first match; with no match it logs a warning with the asset name and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/UI/input icons", order = 1)]
public class DataInputIcons : ScriptableObject
{
    public List<DataInputIconCouple> inputIconCouples;

    public Sprite getIconForInput(InteractableInputCouple input)
    {
        for (int c = 0; c < inputIconCouples.Count; c++)
        {
            if (inputIconCouples[c].input.match(input))
                return inputIconCouples[c].icon;
        }

        Debug.LogWarning($"no icon on controller:{name} for input:{input.stringify()}");
        return null;
    }

}

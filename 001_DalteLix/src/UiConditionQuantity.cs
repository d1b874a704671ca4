/*
 * Shows a count as a digit sprite whose index is the count itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiConditionQuantity : TinyObjectUiWorld
{
    public SpriteRenderer sprNumber;
    public Sprite[] numbers;

    public bool feed(int count)
    {
        // Counts of 0 or less hide it; other counts must stay below numbers.Length.
        if (count <= 0) { hide(); return false; }
        sprNumber.sprite = numbers[count];
        show();
        return true;
    }
}

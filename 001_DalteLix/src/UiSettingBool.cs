/*
 * Bool setting row: a positive press sets true and any other press sets false; the label uses
 * index 1 for true and 0 for false.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UiSettingBool : UISettingValue<bool>
{
    protected override void ReactArrows()
    {
        // The left arrow shows when the value is true and the right arrow when it is false, each
        // pointing toward the only other value.
        arrowLeft?.gameObject.SetActive(currentValue);
        arrowRight?.gameObject.SetActive(!currentValue);
    }

    protected override void ReactLabel()
    {
        base.ReactLabel();
        if (HasLabels)
            valueTxt.SetText(valuesToDisplay[currentValue?1:0].extractLocalization());
    }

    protected override bool IncrementValue(int direction)
    {
        if (direction > 0) return true;
        return false;
    }
}

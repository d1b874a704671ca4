/// <summary>
/// Float setting row that steps by 0.1 per press with no clamping.
/// </summary>
public abstract class UiSettingFloat : UISettingValue<float>
{
    protected override void ReactArrows()
    {
        if (HasArrows)
        {
            // The arrow range and label come from valuesToDisplay, so the float is read as an
            // index. Example: 0.3 is truncated to 0 and shows label 0.
            var max = valuesToDisplay.Length - 1;
            arrowLeft.gameObject.SetActive(currentValue > 0);
            arrowRight.gameObject.SetActive(currentValue < max);
        }

    }
    protected override void ReactLabel()
    {
        base.ReactLabel();
        if (HasLabels)
        {
            string text = valuesToDisplay[(int)currentValue].extractLocalization();
            valueTxt.SetText(text);
        }
    }

    protected override float IncrementValue(int direction)
    {
        return currentValue + (direction * 0.1f);
    }
}

/// <summary>
/// Integer setting row whose value indexes valuesToDisplay; each press adds the direction and, when
/// labels exist, clamps the result to the list.
/// </summary>
public abstract class UiSettingInt : UISettingValue<int>
{
    protected override void ReactLabel()
    {
        base.ReactLabel();
        if (HasLabels)
        {
            string text = valuesToDisplay[currentValue].extractLocalization();
            valueTxt.SetText(text);
        }
    }
    protected override void ReactArrows()
    {
        if (HasArrows)
        {
            var max = valuesToDisplay.Length - 1;
            arrowLeft.gameObject.SetActive(currentValue > 0);
            arrowRight.gameObject.SetActive(currentValue < max);
        }
    }

    protected override int IncrementValue(int direction)
    {
        var nval = currentValue + direction;

        if (HasLabels)
        {

            // Example: with 4 labels, 3 plus 1 clamps back to 3, and 0 minus 1 stays at 0. Without
            // labels the value is unbounded.
            nval = UnityEngine.Mathf.Clamp(nval, 0, valuesToDisplay.Length - 1);
        }
        return nval;
    }
}

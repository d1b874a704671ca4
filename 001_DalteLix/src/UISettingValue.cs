/*
 * Generic setting row that holds the value at open (beforeValue) and the edited value
 * (currentValue). Setup loads the options, reads the config into both values and refreshes the
 * row. Each horizontal press computes a new value with IncrementValue and writes it to the config
 * at once through Set. HasChanged compares the two values, and ResetSetting writes beforeValue
 * back.
 */
using UnityEngine;

public abstract class UISettingValue<T> : UiSettingElement
{
    [Header("values")]
    [SerializeField] protected T beforeValue;
    [SerializeField] protected T currentValue;
    protected string[] valuesToDisplay;

    protected bool HasLabels => valuesToDisplay != null && valuesToDisplay.Length != 0;

    public override void Setup()
    {
        base.Setup();

        // Options must be loaded before GetConf and the refresh, since label and arrow refresh
        // index into valuesToDisplay.
        InitValues();
        beforeValue = GetConf();
        currentValue = beforeValue;
        ValueChanged();

        if (!compat.IsAvailable)
        {
            gameObject.SetActive(false);
        }
    }
    protected virtual void InitValues() { }

    protected abstract void InjectConf();
    protected abstract T GetConf();

    public T Get()
    {
        return currentValue;
    }
    public void Set(T nVal)
    {
        currentValue = nVal;
        InjectConf();
        ValueChanged();
    }

    protected virtual void ValueChanged()
    {
        if (HasArrows)
        {
            ReactArrows();
        }
        ReactLabel();
    }

    public override void onLanguageChange(string lang)
    {
        ReactLabel();
    }

    //close

    public override void ResetSetting()
    {
        // Skips the config write and refresh when nothing has changed.
        if (!HasChanged()) return;

        currentValue = beforeValue;
        InjectConf();
        ValueChanged();
    }

    //input

    public override void InputHorizontalPress(int direction)
    {
        Set(IncrementValue(direction));
    }

    protected abstract T IncrementValue(int direction);

    public override bool HasChanged()
    {
        // Compared with Equals, so float values must match exactly to count as unchanged.
        return !currentValue.Equals(beforeValue);
    }

    public override void OnClose()
    {
        base.OnClose();
    }
}

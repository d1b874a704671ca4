/*
 * Volume row for one VCA channel: it reads and writes that channel's config and copies the value
 * onto a slider on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingVolume : UiSettingFloat
{
    [SerializeField] Slider slider;
    [SerializeField] SdStatics.VCA volumeType;


    protected override float GetConf()
    {
        return TiniesUserConfs.GetVCAConf(volumeType).get();
    }

    protected override void InjectConf()
    {
        TiniesUserConfs.GetVCAConf(volumeType).set(currentValue, true);
    }

    protected override void ValueChanged()
    {
        base.ValueChanged();
        slider.value = currentValue;
    }
}

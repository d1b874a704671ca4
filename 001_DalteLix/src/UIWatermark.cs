using JetBrains.Annotations;
using TMPro;
using UnityEngine;

public class UIWatermark : TinyObjectUi, iUiFilterable
{
    public string gameName = "Tiny great adventure";
    public string copyright = "Quareto - DALLEDOR 2026";
    //-----
    public bool edTestApplyLabel = false;
    [SerializeField] private TextMeshProUGUI label;


    protected override bool isVerbose() { return base.isVerbose() || Terbosity.IsToggled(TerbositySection.menuing); }

    protected override bool hideOnStartup()
    {

        if (TiniesEvents.hasWatermark()) { return false; }
        return true;
    }
    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        // Inspector toggle: setting it rebuilds the label once on the next validation and then
        // resets itself.
        if (edTestApplyLabel)
        {
            edTestApplyLabel = false;
            updateLabel();
        }
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        iUiFilterable.list.Add(this);
        updateLabel();
    }
    protected override void onDestroy()
    {
        base.onDestroy();
        iUiFilterable.list.Remove(this);
    }

    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);
        updateLabel();
    }

    void updateLabel()
    {
        if (label == null) { return; }
        string txt = gameName;
        if (TiniesStatics.IsDebug) { txt += " (Debug)"; }
        txt += "\n" + copyright;
        label.text = txt;
    }
}

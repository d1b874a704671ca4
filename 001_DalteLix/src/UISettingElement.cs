/*
 * Base for one row of the settings menu: a localized label on the left and a value with optional
 * arrows on the right. Setup subscribes the row to language changes, and disables and hides it
 * when the current platform is not enabled in compat. OnClose and destruction unsubscribe it.
 * Subclasses supply arrow and label refresh, horizontal input, change detection and reset.
 */
using fwp.localizator;
using DalteLix.UIComponent;
using TMPro;
using UnityEngine;

public abstract class UiSettingElement : UIComponent, iLanguageChangeReact
{
    //setting label :

    [SerializeField] protected string loca = "";
    [Header("label (left)")]
    [SerializeField] protected TextMeshProUGUI labelTxt;

    // value :
    [Header("selector")]
    [SerializeField] protected TextMeshProUGUI valueTxt;
    [SerializeField] protected Transform arrowLeft;
    [SerializeField] protected Transform arrowRight;

    /// <summary>
    /// True when at least one arrow is assigned.
    /// </summary>
    public bool HasArrows => arrowLeft != null || arrowRight != null;
    protected abstract void ReactArrows();

    protected UiSettingElement()
    {
    }

    [System.Serializable]
    public struct PlatformCompat
    {
        public bool onDesktop ;
        public bool onSwitch ;

        /// <summary>
        /// On Switch builds only onSwitch decides availability; on every other platform only
        /// onDesktop does.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                if (TiniesStatics.IsSwitchPlatform)
                {
                    if(onSwitch)
                    {
                        return true;
                    }
                    else 
                    {
                        return false;
                    }
                } return onDesktop;
            }
        }
    }

    public PlatformCompat compat;
    public virtual void Setup()
    {
        TiniesLanguages.subReact(this, true);

        if(!compat.IsAvailable)
        {
            Interactable=false;
            gameObject.SetActive(false);
        }
    }

    protected virtual void ReactLabel()
    {
        // The label text is looked up from the loca key on every call, so a language change
        // refreshes it; an unassigned labelTxt is skipped.
        labelTxt?.SetText(loca.extractLocalization());
    }
    public abstract void onLanguageChange(string lang);

    //close

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing here as well means a row destroyed without the menu closing does not stay
        // registered for language changes.
        OnClose();
    }
    public virtual void OnClose()
    {
        TiniesLanguages.subReact(this, false);
    }

    public abstract void InputHorizontalPress(int direction);
    public abstract bool HasChanged();
    public abstract void ResetSetting();
}

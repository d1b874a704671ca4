/*
 * Shows localized UI text in a TextMeshPro field. It subscribes to language changes in build,
 * unsubscribes in onDestroy, and rewrites the text on enable and on each language change. During
 * validation the field shows the key in braces instead.
 */
using fwp.localizator;
using TMPro;
using UnityEngine;

public class TiniesLocalizationStatic : TiniesEnablable, iLanguageChangeReact {


    [SerializeField, Localization(TiniesLanguages.SheetIdentity.ui)] protected string localization_uid;
    [SerializeField, Tooltip("will apply emotion & all")] protected bool parsed;
    [SerializeField] TextMeshProUGUI txt;
    /// <summary>
    /// With parsed set, the text goes through extractParsed; otherwise it uses plain
    /// extractLocalization.
    /// </summary>
    protected string Content {
        get {
            if (parsed) {
                return TiniesLocalizationQuery.extractParsed(localization_uid);
            }
            return TiniesLocalizationQuery.extractLocalization(localization_uid);
        }
    }
    protected override void build() {
        base.build();
        TiniesLanguages.subReact(this);
    }
    protected override void onEnabled() {
        base.onEnabled();
        Refresh();
    }
    /// <summary>
    /// Editor display only: key "title" shows as "{title}". setDirty is called only when the text
    /// actually changes.
    /// </summary>
    protected override void validate(bool force = false) {
        base.validate(force);
        if (txt!=null) {
            string disp = "{" + localization_uid + "}";
            if (txt.text != disp) {
                txt.SetText(disp);
                setDirty("");
            }
        }
    }
    protected override void onDestroy() {
        TiniesLanguages.subReact(this, false);
        base.onDestroy();
    }

    public void onLanguageChange(string lang) {
        onLocalization();
    }

    public void Refresh() {
        onLocalization();
    }

    public virtual void onLocalization() {
        if (txt != null) {
            txt.SetText(Content);
        }
    }

    /// <summary>
    /// The sanity check flags an empty localization uid.
    /// </summary>
    protected override void evalSanityCheck() {
        base.evalSanityCheck();
        sanityAppendState($"missing localization UID", !string.IsNullOrEmpty(localization_uid));
    }
    public override string stringify() {
        string da = base.stringify();
        da += "\nLUID:" + localization_uid + " => " + Content;
        if (parsed) {
            da += " PARSED";
        }
        return da;
    }
}

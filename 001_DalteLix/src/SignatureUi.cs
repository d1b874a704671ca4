/*
 * UI data for signatures. It stores localization keys for the name and description and resolves
 * them on each property read. It also holds icons with a fallback chain for the default icon, plus
 * a debug availability flag. SignatureUiCodex has the same localized pair with a single icon.
 */
using System;
using UnityEngine;

public class SignatureUiIdentifier
{
    [Localization(TiniesLanguages.SheetIdentity.ui)] public string displayName;
    [Localization(TiniesLanguages.SheetIdentity.ui)]
    public string description;
}

[Serializable]
public class SignatureUiCodex
{
    [SerializeField][Localization(TiniesLanguages.SheetIdentity.ui)] private string displayName;
    [SerializeField][Localization(TiniesLanguages.SheetIdentity.ui)] private string description;
    public Sprite icon;
    public string DisplayNameLocalized { get => TiniesLocalizationQuery.extractLocalization(displayName); }
    public string DescriptionLocalized { get => TiniesLocalizationQuery.extractParsed(description); }

    
}

[Serializable]
public class SignatureUi
{
    [SerializeField][Localization(TiniesLanguages.SheetIdentity.ui)] private string displayName;

    [SerializeField][Localization(TiniesLanguages.SheetIdentity.ui)] private string description;

    [Header("ui")]

    public Sprite iconUnfocus;
    public Sprite iconFocus;

    [Tooltip("pile of available icons")]
    public Sprite[] icons;

    [Header("debug killswitch")]
    [Tooltip("will be disabled if not available, but shown")]
    public bool available = true;

    public string DisplayNameLocalized { get => TiniesLocalizationQuery.extractLocalization(displayName); }
    public string DescriptionLocalized { get => TiniesLocalizationQuery.extractParsed(description); }

    /// <summary>
    /// first icon in array, nevertheless have at least 1 icon slot
    /// </summary>
    public Sprite getDefaultIcon()
    {
        // Fallback order is iconUnfocus, then iconFocus, then the first non-null entry in icons.
        // It returns null with a warning only when all of these are empty.
        if (iconUnfocus != null)
            return iconUnfocus;
        if (iconFocus != null)
            return iconFocus;
        foreach (var ic in icons)
        {
            if (ic != null)
                return ic;
        }
        Debug.LogWarning("no default icon could be found on");
        return null;
    }

    /// <summary>
    /// return if this ui component is the actual element, given display name declared by the sheet
    /// </summary>
    public bool IsElement(string uid)
    {
        // Compares the raw localization key, not the localized text, so uid must be the sheet key.
        return displayName == uid;
    }

    public string getTechnicalName()
    {
        return displayName;
    }

    /// <summary>
    /// Lets callers write var (name, desc, icon) = ui. The name and description are localized at
    /// call time.
    /// </summary>
    public void Deconstruct(out string name, out string desc, out Sprite icon)
    {
        name = DisplayNameLocalized;
        desc = DescriptionLocalized;
        icon = getDefaultIcon();
    }
}

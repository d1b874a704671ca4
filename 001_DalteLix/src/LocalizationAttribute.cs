/*
 * Property attribute that holds a localization sheet and a three-state lookup result used to pick
 * a status colour. It gives red for an empty value or a null locaState, orange when locaState is
 * false and green when it is true.
 */
using UnityEngine;
using static TiniesLanguages;

public class LocalizationAttribute : PropertyAttribute
{
    public TiniesLanguages.SheetIdentity sheet;
    public System.Nullable<bool> locaState;

    public LocalizationAttribute()
    {
        sheet = TiniesLanguages.SheetIdentity.none;
    }

    public LocalizationAttribute(TiniesLanguages.SheetIdentity sheet)
    {
        this.sheet = sheet;
    }

    public Color col_ok = new Color( 0.25f, 1f, 0.25f, 1f );
    public Color col_warn = new Color( 1f, .5f, 0f, 1f );
    public Color col_nok = new Color( 1f, .25f, 0.25f, 1f );

    public Color GetColor(string val)
    {
        if (isNok(val)) return col_nok;
        // This line is reached only after isNok has ruled out a null locaState, so reading Value
        // here cannot throw.
        if( !locaState.Value ) return col_warn;
        return col_ok;
    }

    public bool hasValidLocalizationKey(string val)
    {
        if( isNok(val) ) return false;
        return locaState.Value;
    }

    public bool isNok( string val )
    {
        if( string.IsNullOrEmpty( val ) ) return true;
        return locaState == null;
    }
}

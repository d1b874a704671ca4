/*
 * Language setup for the project: constructing it installs it as the global languages mind, and it
 * lists the seven supported languages. Static helpers read or set the current language and manage
 * the language change listeners.
 */
using fwp.localizator;
using UnityEngine;

public class TiniesLanguages : LanguagesMind {
    public enum SheetIdentity {
        none  = 0,
        chara = 1,
        cutscene,
        npc,
        ui
    }

    public TiniesLanguages() {
        // Registering here is how the instance becomes active; TiniesLocalizatorMinds constructs
        // it only when none is set.
        LocalizatorMinds.Languages = this;
    }

    public override IsoLanguages[] getSupportedLanguages() {
        return new IsoLanguages[] {
            (IsoLanguages.en_us),
            (IsoLanguages.fr_fr),
            (IsoLanguages.es_es),
            (IsoLanguages.it_it),
            (IsoLanguages.ja_jp),
            (IsoLanguages.de_de),
            (IsoLanguages.ru_ru)
        };
    }

    public static IsoLanguages GetIso() {
        return LocalizatorMinds.Languages.getLanguage();
    } 
    public static void    SetIso(IsoLanguages iso, bool bubble = true) {
        LocalizatorMinds.Languages.setLanguage(iso, bubble);
    }

    public static void subReact(iLanguageChangeReact cand, bool sub = true) {
        // Adds or removes without duplicates; otherwise does nothing.
        if ( sub && !reacts.Contains(cand))    { reacts.Add(cand); }
        if (!sub &&  reacts.Contains(cand)) { reacts.Remove(cand); } 
    }
}

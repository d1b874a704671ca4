using System;
using System.Collections.Generic;
using System.Globalization;

namespace fwp.localizator
{
    /// <summary>
    /// Language codes; the name of a value is the header of its column in the sheets, e.g. en_us.
    /// </summary>
    public enum IsoLanguages
    {
        en_us,
        fr_fr,
        es_es,
        it_it,
        ja_jp,
        de_de,
        ru_ru,
        zh, // chinese simplified
        zt, // chinese traditional
    }

    public interface iLanguageChangeReact
    {
        void onLanguageChange(string lang);
    }

    /// <summary>
    /// Holds the language in use. Until one is set it is the system language when supported, else
    /// the first supported one.
    /// </summary>
    public abstract class LanguagesMind : LocalizationMind
    {
        protected static List<iLanguageChangeReact> reacts = new List<iLanguageChangeReact>();

        IsoLanguages? language;

        public abstract IsoLanguages[] getSupportedLanguages();

        public IsoLanguages getLanguage()
        {
            if (!language.HasValue) language = getApplicatonLanguageFiltered();
            return language.Value;
        }

        /// <summary>
        /// With bubble the subscribers are told of a change; setting the same language does nothing.
        /// </summary>
        public void setLanguage(IsoLanguages iso, bool bubble)
        {
            if (language.HasValue && language.Value == iso) return;
            language = iso;
            log("language: " + iso);

            if (!bubble) return;
            foreach (iLanguageChangeReact react in reacts.ToArray())
            {
                // a destroyed component still listed is skipped
                if (react is UnityEngine.Object uo && uo == null) continue;
                react.onLanguageChange(iso.ToString());
            }
        }

        public IsoLanguages getApplicatonLanguageFiltered()
        {
            IsoLanguages sys = GetApplicatonLanguage();
            IsoLanguages[] supported = getSupportedLanguages();
            if (supported == null || supported.Length <= 0 || Array.IndexOf(supported, sys) >= 0) return sys;
            return supported[0];
        }

        /// <summary>
        /// The language of the system: "fr-FR" gives fr_fr, "fr-BE" the first fr_ value, "zh-Hant"
        /// or "zh-TW" zt, other "zh" zh; anything else the first value.
        /// </summary>
        public static IsoLanguages GetApplicatonLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            string name = culture.Name.ToLowerInvariant();
            if (name.StartsWith("zh"))
            {
                bool traditional = name.Contains("hant") || name.EndsWith("-tw") || name.EndsWith("-hk") || name.EndsWith("-mo");
                return traditional ? IsoLanguages.zt : IsoLanguages.zh;
            }

            IsoLanguages[] all = (IsoLanguages[])Enum.GetValues(typeof(IsoLanguages));
            foreach (IsoLanguages iso in all)
            {
                if (iso.ToString().Replace('_', '-') == name) return iso;
            }
            string prefix = culture.TwoLetterISOLanguageName + "_";
            foreach (IsoLanguages iso in all)
            {
                if (iso.ToString().StartsWith(prefix)) return iso;
            }
            return default;
        }
    }
}

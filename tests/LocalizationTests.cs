/*
 * Checks that a localized label and the localization queries follow the language setting: the
 * label is filled in English when it is activated, switches to French when the language setting
 * changes, and stops updating once it is destroyed.
 */
using fwp.localizator;
using TMPro;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class LocalizationTests : EngineTest
    {
        [Fact]
        public void LabelFollowsTheLanguageSetting()
        {
            TiniesLocalizatorMinds.Presence();
            TiniesLanguages.SetIso(IsoLanguages.en_us, false);

            // The object stays inactive while the label's private fields are set, so the label
            // already has its key and its text target when it is activated; the Swamp assertion
            // shows that activation alone fills the text.
            var go = new GameObject("label");
            go.SetActive(false);
            var txt = go.AddComponent<TextMeshProUGUI>();
            var label = go.AddComponent<TiniesLocalizationStatic>();
            SetField(label, "localization_uid", "biome_swamp");
            SetField(label, "txt", txt);
            go.SetActive(true);

            Assert.Equal("Swamp", txt.text);
            Assert.Equal("Forest", TiniesLocalizationQuery.extractBiome(TinyBiome.forest));

            // Only the stored user setting is changed here; the language itself and the live label
            // are expected to follow it.
            TiniesUserConfs.conf_language.set((int)IsoLanguages.fr_fr);

            Assert.Equal(IsoLanguages.fr_fr, TiniesLanguages.GetIso());
            Assert.Equal("Marais", txt.text);
            Assert.Equal("Garder ces réglages ?", "psettings_apply".extractLocalization());
            // An empty cell gives the sheet's first language.
            Assert.Equal("English", "lang_en_us".extractLocalization());
            Assert.Equal(string.Empty, "no_such_key".extractLocalization());

            // The destroyed label no longer reacts, so switching back to English leaves its text
            // at Marais.
            UnityEngine.Object.Destroy(go);
            UnityEngine.StandIn.Engine.Frame();
            TiniesUserConfs.conf_language.set((int)IsoLanguages.en_us);
            Assert.Equal("Marais", txt.text);
        }
    }
}

/*
 * Writes a temporary localization sheet and checks a static localized label in three cases: with
 * parsing on, its markup shows as rich text; with parsing off, it shows raw; and an unknown key
 * gives empty text.
 */
using System.IO;
using fwp.localizator;
using TMPro;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class TextTests : EngineTest
    {
        static TextMeshProUGUI Label(string uid, bool parsed)
        {
            var go = new GameObject("label");
            go.SetActive(false);
            var txt = go.AddComponent<TextMeshProUGUI>();
            var label = go.AddComponent<TiniesLocalizationStatic>();
            SetField(label, "localization_uid", uid);
            SetField(label, "parsed", parsed);
            SetField(label, "txt", txt);
            go.SetActive(true);
            return txt;
        }

        [Fact]
        public void ParsedLabelShowsItsMarkupAsRichText()
        {
            // A sheet of its own, beside the game's, holding a text with markup.
            string sheet = Path.Combine(Application.streamingAssetsPath, SheetsMind.sheets_folder, "tests.tsv");
            // The sheet is tab-separated: a header row of uid and en_us, then one row.
            File.WriteAllText(sheet, "uid\ten_us\ntuto_markup\tPress *A**B* to _glide_\n");
            try
            {
                TiniesLocalizatorMinds.Presence();
                new SheetsMind();
                TiniesLanguages.SetIso(IsoLanguages.en_us, false);

                // Each starred run becomes bold and each underscored run italic, so *A**B* gives
                // two bold tags side by side.
                Assert.Equal("Press <b>A</b><b>B</b> to <i>glide</i>", Label("tuto_markup", true).text);
                Assert.Equal("Press *A**B* to _glide_", Label("tuto_markup", false).text);
                Assert.Equal(string.Empty, Label("no_such_key", false).text);
            }
            finally
            {
                File.Delete(sheet);
                // Rebuilt after the sheet is deleted, so later tests see only the game's own
                // sheets.
                new SheetsMind();
            }
        }
    }
}

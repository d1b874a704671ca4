/*
 * Builds a one-book signature library by hand, gives it to GuardianData, and checks lookups by
 * meta type and by identity. It then adds entries to the save-backed encyclopedia and checks that
 * counts and unlock state survive a save, quit and reload. Signature creates signature assets and
 * sets their private identity field the way serialized data would.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class EncyclopediaTests : EngineTest
    {
        static T Signature<T>(MetaType meta, string sub) where T : SignatureEncyclopedia
        {
            var sign = ScriptableObject.CreateInstance<T>();
            SetField(sign, "identity", new TinyIdentity { meta = meta, sub = sub });
            return sign;
        }

        [Fact]
        public void EntriesAreAddedOnceCountedAndKeptAcrossASave()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            var shell = Signature<SignatureTreasure>(MetaType.treasure, "shell");
            var pearl = Signature<SignatureTreasure>(MetaType.treasure, "pearl");
            var book = ScriptableObject.CreateInstance<BookEncyclopedia>();
            book.bookOfMetas = MetaType.treasure;
            SetField(book, "buffPages", new SignatureEncyclopedia[] { shell, pearl });
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            // The null first book does not stop the lookups below, which still find the treasure
            // book in the second slot.
            library.books = new BookEncyclopedia[] { null, book };
            var go = new GameObject("guardian");
            // GuardianData is added while inactive so its library is set before it is enabled.
            go.SetActive(false);
            go.AddComponent<GuardianData>().library = library;
            go.SetActive(true);
            Engine.Frame();

            Assert.Same(book, GuardianData.Library.getBookByMeta<BookEncyclopedia>(MetaType.treasure));
            Assert.Null(GuardianData.Library.getBookByMeta(MetaType.fossil));
            Assert.Same(pearl, GuardianData.getSignature(new TinyIdentity { meta = MetaType.treasure, sub = "pearl" }));
            Assert.Same(shell, GuardianData.getSignature(MetaType.treasure, "shell"));
            // An unknown sub in a known book gives null, and so does a known sub under a meta type
            // with no book.
            Assert.Null(GuardianData.getSignature(new TinyIdentity { meta = MetaType.treasure, sub = "coin" }));
            Assert.Null(GuardianData.Library.getSignatureByIdentity(new TinyIdentity { meta = MetaType.fossil, sub = "shell" }));

            // The count is read before adding, so the check below does not depend on how many
            // treasures were already there.
            int before = Encyclopedia.Instance.Count(MetaType.treasure);
            SaveViewEncyclopedia.Add(shell);
            // Adding the same signature twice raises its own count to 2, adds only one to the
            // treasure count, and posts the "!treasure.shell" postcard.
            SaveViewEncyclopedia.Add(shell);
            Assert.Equal(2, SaveViewEncyclopedia.Count(shell));
            Assert.True(SaveViewEncyclopedia.IsUnlocked(shell));
            Assert.False(SaveViewEncyclopedia.IsUnlocked(pearl));
            Assert.Equal(before + 1, Encyclopedia.Instance.Count(MetaType.treasure));
            Assert.True(SaveViewEvents.PostGlobals.hasPostcard("!treasure.shell"));

            // After the reload, both the unlock and the count of 2 come back from the save, and
            // shell is the treasure signature the encyclopedia returns.
            SaveQuitAndReload();
            Assert.True(SaveViewEncyclopedia.IsUnlocked(shell));
            Assert.Equal(2, SaveViewEncyclopedia.Count(shell));
            Assert.Same(shell, Encyclopedia.Instance.GetSignature<SignatureTreasure>());
        }
    }
}

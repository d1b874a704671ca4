/*
 * Tests save jobs on a booted game: catalog injection gated by serial version, duplicating the
 * save file, and the save selection screen. StartGame unloads the runtime and boots to the home
 * menu, so each start reads the save anew. Inject builds a SaveInjector with a single catalog
 * whose spawn arrival is arr_catalog in forest_a.
 */
using System.IO;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class SaveJobsTests : EngineTest
    {
        static string Folder => Application.persistentDataPath + "/saves/";

        static void StartGame()
        {
            SaveMgr.unloadRuntime();
            GameBoot.Start();
            // Up to 3600 frames are allowed to reach the home menu; on a timeout, Waiting supplies
            // the assert message.
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
        }

        /// <summary>
        /// Apart from the spawn, every catalog list is empty; the injector is configured while
        /// inactive, then activated and given 10 frames.
        /// </summary>
        static void Inject(uint version)
        {
            var spawn = ScriptableObject.CreateInstance<SpawnPreset>();
            SetField(spawn, "arrival", new InfoConnectorArrival().setup("forest_a", "arr_catalog"));
            var catalog = ScriptableObject.CreateInstance<CatalogPreset>();
            catalog.spawnWhere = spawn;
            catalog.postcards = new LifletPostcards[0];
            catalog.liflets = new LifletSignatures[0];
            catalog.cairns = new LifletCairns[0];
            SetField(catalog, "gigas", new CatalogPreset.Giga[0]);
            var go = new GameObject("save.injector");
            go.SetActive(false);
            var injector = go.AddComponent<SaveInjector>();
            injector.injectSerialVersion = version;
            injector.catalogs = new[] { catalog };
            go.SetActive(true);
            Engine.Frames(10);
        }

        [Fact]
        public void OldSaveGetsItsCatalogsOnceAcrossTwoStarts()
        {
            StartGame();
            // Version 10 is saved so that the next start sees an older save.
            SaveMgr.SaveActive.SerialVersion = 10;
            Assert.True(SaveMgr.SaveActive.trySave());

            StartGame();
            // Injecting version 16 into the version-10 save applies the catalog spawn and raises
            // the version to 16.
            Inject(16);
            Assert.Equal("arr_catalog", GlobalSpawn.Instance.data.spawnData.arr);
            Assert.Equal(16u, SaveMgr.SaveActive.SerialVersion);

            // The travel arrival is saved; at the third start the save is already at 16, so
            // injecting must not apply the catalog again.
            GlobalSpawn.Instance.flagTravel(new InfoConnectorArrival().setup("forest_b", "arr_travelled"));
            var travel = SaveMgr.saveTravel();
            Engine.Frames(180);
            Assert.Equal(Cysharp.Threading.Tasks.UniTaskStatus.Succeeded, travel.Status);

            StartGame();
            Assert.Equal(16u, SaveMgr.SaveActive.SerialVersion);
            Inject(16);
            Assert.Equal("arr_travelled", GlobalSpawn.Instance.data.spawnData.arr);
        }

        [Fact]
        public void DuplicateLandsBesideTheSaveOrInTheFolderNamed()
        {
            StartGame();
            // A bare name must land in the saves folder as "copy (1).save" and not in the working
            // directory.
            string bare = Folder + "copy (1).save";
            string stray = Path.Combine(Directory.GetCurrentDirectory(), "copy (1).save");
            File.Delete(bare);
            File.Delete(stray);

            Assert.True(SaveMgr.SaveActive.duplicate("copy (1)"));
            Assert.True(File.Exists(bare));
            Assert.False(File.Exists(stray));

            string other = Application.persistentDataPath + "/elsewhere/";
            Directory.CreateDirectory(other);
            // A full path with an extension is used as given.
            Assert.True(SaveMgr.SaveActive.duplicate(other + "copy.save"));
            Assert.True(File.Exists(other + "copy.save"));
            File.Delete(bare);
            Directory.Delete(other, true);
        }

        [Fact]
        public void DuplicateWithoutANameWritesANamedCopyBesideTheSave()
        {
            StartGame();
            string named = Folder + "copy.save";
            File.Delete(named);

            // An empty name yields "copy.save" and no file named just ".save".
            Assert.True(SaveMgr.SaveActive.duplicate(""));
            Assert.True(File.Exists(named));
            Assert.False(File.Exists(Folder + ".save"));
            File.Delete(named);
        }

        [Fact]
        public void SaveSelectionHoldsSetupUntilASaveIsPicked()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(60);
            string folder = fwp.save.SaveFileSystem.System.GetStoragePath();
            Directory.CreateDirectory(folder);
            // Two minimal saves give the selection screen files to list.
            File.WriteAllText(folder + "first.save", "{}");
            File.WriteAllText(folder + "second.save", "{}");
            var selection = new GameObject("selection").AddComponent<GextSaveSelection>();
            selection.launch();
            Engine.Frames(10);
            // The selection stays busy until a save is picked; pressing the first file's button
            // frees it.
            Assert.True(selection.IsBusy());

            GUI.Press(SaveMgr.getSaveFiles()[0]);
            Engine.Frames(10);
            Assert.False(selection.IsBusy());
        }
    }
}

/*
 * Tests of the save runtime that boot a save, drive it by stepping engine frames, then check the
 * file on disk and the couples held by the dispatcher. FreshSave boots the runtime and returns the
 * save path once the first write has had time to finish. Tests delete that file and expect a later
 * save to write it again. Door builds inactive door serializers keyed by miome and suffix, and the
 * gather, clear and load test injects them. The tests share static SaveMgr state, so the ones that
 * touch the file boot first.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using fwp.save;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class PersistTests : EngineTest
    {
        /// <summary>
        /// Boots the runtime and steps 120 frames so the asynchronous first write can land, then
        /// returns the path of save.save in the persistent saves folder.
        /// </summary>
        static string FreshSave()
        {
            string folder = Application.persistentDataPath + "/saves/";
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            return folder + "save.save";
        }

        /// <summary>
        /// The object is deactivated before the component is added, so the serial keys are set
        /// before the component is enabled; the dispatcher later finds the door as "miome@suffix",
        /// e.g. "forest_a@door".
        /// </summary>
        static OisterDoor Door(string miome, string suffix, bool open)
        {
            var go = new GameObject("door." + suffix);
            go.SetActive(false);
            var door = go.AddComponent<OisterDoor>();
            door.openByDefault = open;
            door.serial.miome = miome;
            door.serial.instanceSuffix = suffix;
            return door;
        }

        [Fact]
        public void CheckpointTravelAndQuitSavesWriteTheFileUnlessOneRunsOrSavingIsLocked()
        {
            string file = FreshSave();
            Assert.True(File.Exists(file));

            // Each section deletes the file first, so File.Exists afterwards shows that this
            // particular save wrote it.
            File.Delete(file);
            SaveMgr.saveCheckpoint(new GameObject("cp.cave").AddComponent<OisterCheckpoint>(), "touch");
            // The checkpoint save is asynchronous: IsSaving is set right after the call and
            // cleared once the 120 frames have run.
            Assert.True(SaveMgr.IsSaving);
            Engine.Frames(120);
            Assert.False(SaveMgr.IsSaving);
            Assert.True(File.Exists(file));

            File.Delete(file);
            bool travelled = false;
            UniTask travel = SaveMgr.saveTravel(() => travelled = true);
            // The quit save is requested while the travel save is still pending and is expected to
            // come back already succeeded instead of waiting; the travel save then completes, runs
            // its callback and writes the file.
            UniTask quit = SaveMgr.saveQuit();
            Assert.Equal(UniTaskStatus.Pending, travel.Status);
            Assert.Equal(UniTaskStatus.Succeeded, quit.Status);
            Engine.Frames(120);
            Assert.True(travelled);
            Assert.True(File.Exists(file));

            File.Delete(file);
            // With saving locked the quit save must leave no file; the last quit save, made after
            // unlocking, shows the same call writes it again.
            SaveMgr.lockSaving(true);
            SaveMgr.saveQuit();
            Engine.Frames(120);
            SaveMgr.lockSaving(false);
            Assert.False(File.Exists(file));

            SaveMgr.saveQuit();
            Engine.Frames(120);
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// A serializer whose serialize always throws; its uid "broken@serializer" is what
        /// clearPattern removes it by later.
        /// </summary>
        class ThrowingSerializer : iSaveSerializer
        {
            public iSaveBlob serialize() => throw new IOException("serializer broke");
            public void deserialize(iSaveBlob blob) { }
            public string GetSerialUid() => "broken@serializer";
            public string stringify(bool refresh) => GetSerialUid();
        }

        [Fact]
        public void ASaveThatThrowsDoesNotBlockLaterSaves()
        {
            string file = FreshSave();
            SaveMgr.SaveRuntime.injectSerializer(new ThrowingSerializer());
            SaveMgr.saveQuit();
            Engine.Frames(120);
            // IsSaving has to drop back to false after the failed save, otherwise the next request
            // would be treated as one arriving during a running save.
            Assert.False(SaveMgr.IsSaving);

            // The broken serializer is removed by its uid before the second save, which then has
            // to write the file.
            SaveMgr.SaveRuntime.clearPattern("broken@serializer");
            File.Delete(file);
            SaveMgr.saveQuit();
            Engine.Frames(120);
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// A platform whose collider ends curl inward (padding 0.1 each side) keeps its ends through
        /// a save and a load.
        /// </summary>
        [Fact]
        public void PlatformEndsAreTheSameAfterASaveAndALoad()
        {
            var go = new GameObject("platform");
            go.SetActive(false);
            var shape = go.AddComponent<UnityEngine.U2D.SpriteShapeController>();
            shape.spline.InsertPointAt(0, Vector3.zero);
            shape.spline.InsertPointAt(1, Vector3.right);
            // The collider's outer points sit at x ±0.6 and its end points at ±0.5 drop to y -0.2,
            // so each end curls inward by 0.1.
            go.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-0.5f, -0.2f), new Vector2(-0.6f, 0f), new Vector2(0.6f, 0f), new Vector2(0.5f, -0.2f) };
            var platform = go.AddComponent<OisterPlatform>();
            go.SetActive(true);
            // Expected: from (0,0) to (10,0) the transform lands at x 0 + 0.1 = 0.1.
            platform.updateShape(new Vector2(0f, 0f), new Vector2(10f, 0f));
            Assert.Equal(0.1f, go.transform.position.x, 3);

            // A serialize then deserialize round trip must leave both the position and the spline
            // end unchanged, not pad them a second time.
            platform.deserialize(platform.serialize());
            Assert.Equal(0.1f, go.transform.position.x, 3);
            // The second spline point is local: the world end 10 - 0.1 = 9.9, less the 0.1
            // position, gives 9.8.
            Assert.Equal(9.8f, shape.spline.GetPosition(1).x, 3);
        }

        [Fact]
        public void BlobsAreGatheredByMiomeClearedByPatternAndAppliedBackFromTheFile()
        {
            FreshSave();
            TiniesSaveDispatcher save = SaveMgr.SaveRuntime;

            // A blob keyed "forest_a.posts" is looked up below as "PO&forest_a.posts", so its
            // couple uid carries a "PO&" prefix.
            var posts = new PostOffice("forest_a.posts");
            save.injectBlob(posts);
            posts.sendPostcard("bridge.built");
            int count = save.CouplesCount;
            // A second blob with the same key replaces the first instead of adding a couple: the
            // count is unchanged and the lookup returns the new instance.
            var replaced = new PostOffice("forest_a.posts");
            save.injectBlob(replaced);
            Assert.Equal(count, save.CouplesCount);
            Assert.Same(replaced, save.getCoupleInstance<PostOffice>("PO&forest_a.posts"));
            // The original blob, which holds the postcard, is put back so that it is what gets
            // saved.
            save.injectBlob(posts);

            var forestDoor = Door("forest_a", "door", true);
            var caveDoor = Door("cave_b", "door", false);
            save.injectSerializer(forestDoor);
            save.injectSerializer(caveDoor);
            // gatherMiome is asynchronous and is completed by stepping 10 frames; only the
            // forest_a door gets a blob and drops its serializer instance, while the cave_b door
            // gets no blob.
            UniTask<bool> gather = save.gatherMiome("forest_a");
            Engine.Frames(10);
            Assert.True(gather.GetAwaiter().GetResult());
            Assert.True(save.getCouple("forest_a@door").HasBlob);
            Assert.False(save.getCouple("forest_a@door").HasSerializerInstance);
            Assert.False(save.getCouple("cave_b@door").HasBlob);

            // clearPattern("cave_b") removes the couples matching that text and leaves forest_a's.
            save.clearPattern("cave_b");
            Assert.False(save.hasCouple("cave_b@door"));
            Assert.True(save.hasCouple("forest_a@door"));

            // trySave writes synchronously; tryLoad("save", ".save") reads that file into a new
            // dispatcher that must hold the same couple count and the postcard.
            Assert.True(save.trySave());
            TiniesSaveDispatcher loaded = SaveMgr.tryLoad("save", ".save");
            Assert.Equal(save.CouplesCount, loaded.CouplesCount);
            Assert.True(loaded.getCoupleInstance<PostOffice>("PO&forest_a.posts").hasPostcard("bridge.built"));

            // The loaded dispatcher is made active before a door that is closed by default is
            // injected; deserialMiome applies the stored blob, so the door reports open as it was
            // saved.
            SaveMgr.assignSave(loaded);
            var reloadedDoor = Door("forest_a", "door", false);
            loaded.injectSerializer(reloadedDoor);
            loaded.deserialMiome("forest_a");
            Assert.True(((TaveDoor)reloadedDoor.serialize()).IsOpen);
        }
    }
}

/*
 * Checks that a postcard outlives a quit save, an unload and a reboot. The rebooted runtime is a
 * new dispatcher with the same guid, the current serial version and the postcards sent before the
 * quit.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class SaveTests : EngineTest
    {
        [Fact]
        public void PostcardSurvivesASaveAndAReload()
        {
            string folder = Application.persistentDataPath + "/saves/";
            SaveMgr.runtimeBoot();
            TiniesSaveDispatcher created = SaveMgr.SaveRuntime;
            Assert.NotNull(created);
            Engine.Frames(120);
            Assert.True(File.Exists(folder + "save.save"));

            SaveViewEvents.PostFsms.sendPostcard("door_opened");
            UniTask quit = SaveMgr.saveQuit();
            Engine.Frames(120);
            Assert.Equal(UniTaskStatus.Succeeded, quit.Status);

            // After unloading, HasSave is false, so the next runtimeBoot has to read the saved
            // file back.
            SaveMgr.unloadRuntime();
            Assert.False(SaveMgr.HasSave);
            SaveMgr.runtimeBoot();

            // A different instance with the same guid shows the reboot loaded the saved data
            // rather than keeping the old object.
            Assert.NotSame(created, SaveMgr.SaveRuntime);
            Assert.Equal(created.guid, SaveMgr.SaveRuntime.guid);
            Assert.Equal(TiniesSaveDispatcher.SAVE_SERIAL_VERSION, SaveMgr.SaveRuntime.SerialVersion);
            Assert.True(SaveViewEvents.PostFsms.hasPostcard("door_opened"));
            Assert.False(SaveViewEvents.PostFsms.hasPostcard("door_closed"));
        }
    }
}

using System;
using System.IO;
using Cysharp.Threading.Tasks;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalteLix.Tests
{
    /// <summary>
    /// Each test starts from a clean stand-in engine, as a first run: no save loaded or written yet.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            Engine.Reset();
            SaveMgr.unloadRuntime();
            if (Directory.Exists(Application.persistentDataPath))
                Directory.Delete(Application.persistentDataPath, true);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>
        /// Sets a serialized field, as the inspector does, private or inherited.
        /// </summary>
        protected static void SetField(object target, string name, object value)
        {
            GameBoot.SetField(target, name, value);
        }

        /// <summary>
        /// Saves and quits as the pause menu does, waits for the write, then loads the save again as
        /// a new start does.
        /// </summary>
        protected static void SaveQuitAndReload()
        {
            UniTask quit = SaveMgr.saveQuit();
            Engine.Frames(200);
            Assert.Equal(UniTaskStatus.Succeeded, quit.Status);
            SaveMgr.unloadRuntime();
            SaveMgr.runtimeBoot();
        }
    }
}

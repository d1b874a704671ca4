using DalteLix.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class WorldJobsTests : EngineTest
    {
        [Fact]
        public void RegionStreamingLoadsAndUnloadsABiomesLayerScenes()
        {
            GameBoot.Start();
            foreach (string layer in new[] { "forest_a_gr", "forest_a_bg" })
                SceneManager.SetSceneSetup("Assets/Scenes/Regions/forest/" + layer + ".unity", scene => new GameObject(scene.name + ".content"));
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());

            MiomeHandle streamed = null;
            MiomesStreamer.streamConnector(new InfoConnector().setupMiomeSignature("forest_a"), handle => streamed = handle);
            for (int i = 0; i < 600 && streamed == null; i++)
                Engine.Frame();
            Assert.NotNull(streamed);
            Assert.Equal(2, streamed.profil.layers.Count);
            Assert.True(SceneManager.GetSceneByName("forest_a_gr").isLoaded);
            Assert.NotNull(GameObject.Find("forest_a_bg.content"));
            Assert.True(MiomesStreamer.AnyBiomeLoaded);

            var unload = MiomesStreamer.unstreamBiome("forest", false);
            for (int i = 0; i < 600 && unload.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending; i++)
                Engine.Frame();
            Engine.Frames(5);
            Assert.False(SceneManager.GetSceneByName("forest_a_gr").isLoaded);
            Assert.Null(GameObject.Find("forest_a_bg.content"));
        }
    }
}

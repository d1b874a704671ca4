using DalteLix.Host;
using DalteLix.Map;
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
            // The scene setups are registered before the run to the home menu, so both layer
            // scenes exist when the miome is streamed. Each load creates "<scene>.content".
            foreach (string layer in new[] { "forest_a_gr", "forest_a_bg" })
                SceneManager.SetSceneSetup("Assets/Scenes/Regions/forest/" + layer + ".unity", scene => new GameObject(scene.name + ".content"));
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());

            MiomeHandle streamed = null;
            MiomesStreamer.streamConnector(new InfoConnector().setupMiomeSignature("forest_a"), handle => streamed = handle);
            // Polls for at most 600 frames; the callback sets streamed once the miome is in.
            for (int i = 0; i < 600 && streamed == null; i++)
                Engine.Frame();
            Assert.NotNull(streamed);
            Assert.Equal(2, streamed.profil.layers.Count);
            Assert.True(SceneManager.GetSceneByName("forest_a_gr").isLoaded);
            Assert.NotNull(GameObject.Find("forest_a_bg.content"));
            Assert.True(MiomesStreamer.AnyBiomeLoaded);

            // Unstreaming the biome "forest" is expected to unload both forest_a layer scenes.
            var unload = MiomesStreamer.unstreamBiome("forest", false);
            for (int i = 0; i < 600 && unload.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending; i++)
                Engine.Frame();
            // Five more frames pass after the task stops pending, before the scenes are checked.
            Engine.Frames(5);
            Assert.False(SceneManager.GetSceneByName("forest_a_gr").isLoaded);
            Assert.Null(GameObject.Find("forest_a_bg.content"));
        }

        static MapLayerGeometry Layer(GameObject map, string name, string area)
        {
            var layer = GameBoot.Child<MapLayerGeometry>(map, name);
            var materials = new MapLayerGeometry.BiomeMaterial { notRevealed = new Material((Shader)null), revealed = new Material((Shader)null) };
            // One material per MapBiome value, so any biome index the map uses resolves.
            layer.materialsBiomes = new MapLayerGeometry.BiomeMaterial[System.Enum.GetValues(typeof(MapStatics.MapBiome)).Length];
            for (int i = 0; i < layer.materialsBiomes.Length; i++)
                layer.materialsBiomes[i] = materials;
            layer.materialsWater = materials;
            SetField(layer, "fogMaterial", new Material((Shader)null));
            SetField(layer, "fogProperty", "_Fog");
            var zone = new GameObject(area);
            zone.transform.SetParent(layer.transform, false);
            GameBoot.Child<MeshRenderer>(zone, "ground");
            // The area starts hidden; revealing it is what sets it active again.
            zone.SetActive(false);
            return layer;
        }

        [Fact]
        public void WalkingRevealsFogWhichSurvivesASaveAndAreasAndBiomesShow()
        {
            var pad = TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            var root = GameBoot.Root("map");
            var map = root.AddComponent<DalteLix.Map.Map>();
            map.mapSize = new Vector2(100f, 100f);
            // Identity columns make map coordinates equal world coordinates.
            map.worldToMapMatrixColumn1 = new Vector4(1, 0, 0, 0);
            map.worldToMapMatrixColumn2 = new Vector4(0, 1, 0, 0);
            map.worldToMapMatrixColumn3 = new Vector4(0, 0, 1, 0);
            map.worldToMapMatrixColumn4 = new Vector4(0, 0, 0, 1);
            var geometry = Layer(root, "map.geometry", "forest_a");
            SetField(geometry, "fog", GameBoot.Child<FogTexture>(root, "fog"));
            var biomes = Layer(root, "map.biomes", "forest");
            SetField(map, "layers", new MapLayer[] { geometry, biomes });
            SetField(root.AddComponent<MapUpdater>(), "baseLayer", geometry);
            var serialization = root.AddComponent<MapSerialization>();
            root.SetActive(true);
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);
            // 20.48 pixels per unit is 2048 over the 100-unit map, centred on column 1024. For
            // example, x = 8 gives 1024 + 163 = 1187, and x = −20 gives 1024 − 409 = 615, because
            // the cast truncates toward zero.
            bool Revealed(float x) => geometry.Fog.TexReveal.GetPixel(1024 + (int)(x * 20.48f), 1024).r > 0;
            Assert.False(Revealed(8f));

            // Sixty frames of walking right from x = 0 reach past x = 8, but never reach x = −20.
            pad.leftStick.Set(Vector2.right);
            Engine.Frames(60);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(5);
            Assert.True(Revealed(8f));
            Assert.False(Revealed(-20f));

            map.RevealCartoWalkable("forest_a");
            SaveViewEvents.discoverBiome(TinyBiome.forest);
            Assert.True(geometry.transform.Find("forest_a").gameObject.activeSelf);
            Assert.True(biomes.transform.Find("forest").gameObject.activeSelf);
            Assert.True(SaveViewEvents.HasDiscoveredBiome(TinyBiome.forest));

            var quit = SaveMgr.saveQuit();
            Engine.Frames(200);
            Assert.Equal(Cysharp.Threading.Tasks.UniTaskStatus.Succeeded, quit.Status);
            SaveMgr.unloadRuntime();
            SaveMgr.runtimeBoot();
            // Clearing the fog pixels means the reveal after doApplySave can come only from the
            // save.
            geometry.Fog.ResetPixels();
            Assert.False(Revealed(8f));
            serialization.doApplySave();
            Assert.True(Revealed(8f));
            Assert.True(SaveViewEvents.HasDiscoveredBiome(TinyBiome.forest));
        }

        [Fact]
        public void TravelToAConnectorFlagsTheSpawnSavesStreamsTheMiomeAndSelectsTheTeamsTinyAtTheArrival()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            TinyLayout.Arrival("swamp_b", "arr_bridge", "job/diver");
            string save = Application.persistentDataPath + "/saves/save.save";
            // The save file's write time is taken before the trip, so a later write proves the
            // travel saved.
            System.DateTime before = System.IO.File.GetLastWriteTimeUtc(save);

            MiomesStreamer.travelToArrival(new InfoConnectorArrival { arrival = "arr_bridge" }.setupMiomeSignature("swamp_b") as InfoConnectorArrival);
            Engine.Frames(600);
            Assert.Equal("swamp_b", GlobalSpawn.Instance.data.spawnData.miome);
            Assert.Equal("arr_bridge", GlobalSpawn.Instance.data.spawnData.arr);
            Assert.True(System.IO.File.GetLastWriteTimeUtc(save) > before);
            Assert.Contains("swamp_b", System.IO.File.ReadAllText(save));
            Assert.Equal("swamp_b_gr", GameObject.Find("arr_bridge").scene.name);
            var tiny = TinySelector.instance.getCurrentControllable() as BrainCritterTiny;
            Assert.NotNull(tiny);
            Assert.Equal("job/diver", tiny.signature.IdentitySub);
            // The arrival position is checked within 2 units of x = 30.
            Assert.Equal(30f, tiny.transform.position.x, 2f);
        }
    }
}

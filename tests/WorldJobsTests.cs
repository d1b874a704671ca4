/*
 * Integration tests that run the game through GameBoot, TinyLayout and stepped Engine frames, then
 * assert on scenes, map fog, save data, water and physics. The streaming and travel tests boot to
 * the home menu first and poll frames until an async step finishes or a frame budget runs out. The
 * map, water and collision tests build their objects by hand, wire private fields with SetField
 * and activate roots only once those fields are set. Frame counts set how much game time passes
 * before each assert, so changing them can change what the asserts see.
 */
using System.Collections.Generic;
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
            // Each layer scene, when it loads, gets a marker object named scene.name + ".content",
            // so the test can tell whether the scene was loaded and later unloaded.
            foreach (string layer in new[] { "forest_a_gr", "forest_a_bg" })
                SceneManager.SetSceneSetup("Assets/Scenes/Regions/forest/" + layer + ".unity", scene => new GameObject(scene.name + ".content"));
            // The 3600-frame budget must yield a positive result, and GameBoot.Waiting() supplies
            // the failure message.
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());

            MiomeHandle streamed = null;
            MiomesStreamer.streamConnector(new InfoConnector().setupMiomeSignature("forest_a"), handle => streamed = handle);
            // Polls for up to 600 frames and stops as soon as the stream callback has set the
            // handle.
            for (int i = 0; i < 600 && streamed == null; i++)
                Engine.Frame();
            Assert.NotNull(streamed);
            // The two layers match the two layer scenes registered above, "gr" and "bg".
            Assert.Equal(2, streamed.profil.layers.Count);
            Assert.True(SceneManager.GetSceneByName("forest_a_gr").isLoaded);
            Assert.NotNull(GameObject.Find("forest_a_bg.content"));
            Assert.True(MiomesStreamer.AnyBiomeLoaded);

            var unload = MiomesStreamer.unstreamBiome("forest", false);
            // Steps frames while the unload task is still Pending, for at most 600 frames, and
            // then runs 5 more frames before the scene checks.
            for (int i = 0; i < 600 && unload.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending; i++)
                Engine.Frame();
            Engine.Frames(5);
            Assert.False(SceneManager.GetSceneByName("forest_a_gr").isLoaded);
            Assert.Null(GameObject.Find("forest_a_bg.content"));
        }

        /// <summary>
        /// Builds a geometry layer under the map whose zone child, named after the area, starts
        /// inactive, so a later reveal can be seen as that child becoming active.
        /// </summary>
        static MapLayerGeometry Layer(GameObject map, string name, string area)
        {
            var layer = GameBoot.Child<MapLayerGeometry>(map, name);
            var materials = new MapLayerGeometry.BiomeMaterial { notRevealed = new Material((Shader)null), revealed = new Material((Shader)null) };
            // The array has one slot per MapBiome value, and every slot, like the water, shares
            // the same pair of unrevealed and revealed materials.
            layer.materialsBiomes = new MapLayerGeometry.BiomeMaterial[System.Enum.GetValues(typeof(MapStatics.MapBiome)).Length];
            for (int i = 0; i < layer.materialsBiomes.Length; i++)
                layer.materialsBiomes[i] = materials;
            layer.materialsWater = materials;
            SetField(layer, "fogMaterial", new Material((Shader)null));
            SetField(layer, "fogProperty", "_Fog");
            var zone = new GameObject(area);
            zone.transform.SetParent(layer.transform, false);
            GameBoot.Child<MeshRenderer>(zone, "ground");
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
            // The four columns form an identity world-to-map matrix, so world positions map
            // straight onto map positions.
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
            // Reads the fog reveal texture on row 1024 at column 1024 + x * 20.48, truncated. For
            // x = 8 that is 1024 + 163 = 1187, and for x = -20 it is 1024 - 409 = 615.
            bool Revealed(float x) => geometry.Fog.TexReveal.GetPixel(1024 + (int)(x * 20.48f), 1024).r > 0;
            Assert.False(Revealed(8f));

            // Holds the stick right for 60 frames and then lets go. The tiny starts at x = 0, so
            // fog at x = 8 ahead of it is revealed and fog at x = -20 behind it stays hidden.
            pad.leftStick.Set(Vector2.right);
            Engine.Frames(60);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(5);
            Assert.True(Revealed(8f));
            Assert.False(Revealed(-20f));

            map.RevealCartoWalkable("forest_a");
            SaveViewEvents.discoverBiome(TinyBiome.forest);
            // Revealing the walkable area and discovering the biome must activate the matching
            // zone children that Layer left inactive.
            Assert.True(geometry.transform.Find("forest_a").gameObject.activeSelf);
            Assert.True(biomes.transform.Find("forest").gameObject.activeSelf);
            Assert.True(SaveViewEvents.HasDiscoveredBiome(TinyBiome.forest));

            var quit = SaveMgr.saveQuit();
            Engine.Frames(200);
            // The save-and-quit task must have succeeded within 200 frames.
            Assert.Equal(Cysharp.Threading.Tasks.UniTaskStatus.Succeeded, quit.Status);
            SaveMgr.unloadRuntime();
            SaveMgr.runtimeBoot();
            // Clearing the fog pixels after the runtime reboot means the next asserts prove that
            // doApplySave restored the reveal from the save, not from leftover texture data.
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
            // The save file's write time before the travel, used later to show that travelling
            // wrote a new save.
            System.DateTime before = System.IO.File.GetLastWriteTimeUtc(save);

            MiomesStreamer.travelToArrival(new InfoConnectorArrival { arrival = "arr_bridge" }.setupMiomeSignature("swamp_b") as InfoConnectorArrival);
            Engine.Frames(600);
            Assert.Equal("swamp_b", GlobalSpawn.Instance.data.spawnData.miome);
            Assert.Equal("arr_bridge", GlobalSpawn.Instance.data.spawnData.arr);
            Assert.True(System.IO.File.GetLastWriteTimeUtc(save) > before);
            Assert.Contains("swamp_b", System.IO.File.ReadAllText(save));
            // The arrival object has to sit in the streamed "swamp_b_gr" layer scene.
            Assert.Equal("swamp_b_gr", GameObject.Find("arr_bridge").scene.name);
            var tiny = TinySelector.instance.getCurrentControllable() as BrainCritterTiny;
            Assert.NotNull(tiny);
            Assert.Equal("job/diver", tiny.signature.IdentitySub);
            // Accepts an x within 2 of 30, that is between 28 and 32.
            Assert.Equal(30f, tiny.transform.position.x, 2f);
        }

        [Fact]
        public void ATinyFallingIntoWaterSendsItsWaveToBothEndsOfTheSurface()
        {
            var pad = TinyLayout.Level("job/cook");
            // A bank 3 high beside the pool, whose surface runs from x = -5 to 1 at y = 1.5.
            TinyLayout.Floor(new Vector2(-7f, 1.5f), new Vector2(4f, 3f));
            // Puts the tiny on top of the bank, left of the pool edge at x = -5.
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(-6f, 3.1f));
            Engine.Frames(30);
            tiny.SetPlayable(true);
            var water = GameBoot.Root("water");
            var fluid = water.AddComponent<FluidVisual>();
            fluid.polygonCollider2D = water.AddComponent<PolygonCollider2D>();
            fluid.polygonCollider2D.isTrigger = true;
            // A trigger rectangle from x = -5 to 1 and y = 0 to 1.5. Its top edge is the water
            // surface at rest.
            fluid.polygonCollider2D.SetPath(0, new[] { new Vector2(-5f, 1.5f), new Vector2(1f, 1.5f), new Vector2(1f, 0f), new Vector2(-5f, 0f) });
            fluid.meshFilter = water.AddComponent<MeshFilter>();
            fluid.myRenderer = water.AddComponent<MeshRenderer>();
            fluid.myRenderer.sharedMaterial = new Material((Shader)null);
            fluid.surfaceLine = GameBoot.Child<LineRenderer>(water, "surface");
            fluid.surfaceParameters = ScriptableObject.CreateInstance<FluidSurfaceParameters>();
            fluid.surfaceParameters.stiffness = 0.02f;
            fluid.surfaceParameters.dampening = 0.04f;
            fluid.surfaceParameters.spreadStrength = 0.05f;
            var splash = GameBoot.Root("splash").AddComponent<SplashParticles>();
            splash.particleSystems = new[] { GameBoot.Child<ParticleSystem>(splash.gameObject, "drops"), GameBoot.Child<ParticleSystem>(splash.gameObject, "foam") };
            splash.particleSystemRenderers = System.Array.ConvertAll(splash.particleSystems, system => system.gameObject.AddComponent<ParticleSystemRenderer>());
            fluid.prefabSplash = Engine.MakePrefab(splash.gameObject);
            fluid.prefabBubbles = Engine.MakePrefab(GameBoot.Root("bubbles").AddComponent<ParticleSystem>().gameObject);
            water.SetActive(true);
            TinySelector.instance.setControllableSelection(tiny);
            // The surface takes in the team's bodies after 8 s of level.
            Engine.Frames(8 * 60);

            // A short push right carries the tiny off the bank. The next 60 frames let it fall
            // into the pool and the wave spread.
            pad.leftStick.Set(Vector2.right);
            Engine.Frames(20);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(60);
            Assert.True(tiny.transform.position.x > -5f);
            // How far a surface point has moved from the rest height of 1.5.
            float Swell(int point) => Mathf.Abs(fluid.surfaceLine.GetPosition(point).y - 1.5f);
            // Points 1 and positionCount - 2 are the second and second-to-last points of the line,
            // so both must move to show the wave reached each end.
            Assert.True(Swell(1) > 0.05f);
            Assert.True(Swell(fluid.surfaceLine.positionCount - 2) > 0.05f);
        }

        [Fact]
        public void TheGridCollisionTesterHeedsOnlyCollidersOnItsMask()
        {
            // The tester that CollisionGridGeneric moves over its cells, with the grid's mask.
            var tester = new GameObject("GridCollisionTester");
            // The kinematic body holds the tester still while its trigger box overlaps the
            // colliders that are moved onto it at the origin.
            tester.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            tester.AddComponent<BoxCollider2D>().isTrigger = true;
            var test = tester.AddComponent<TesterGridCollision>();
            test.whatIsColliding = 1 << TinyLayout.GroundLayer;
            var wall = TinyLayout.Floor(new Vector2(-5f, 0f), Vector2.one);
            var other = new GameObject("tiny body").AddComponent<BoxCollider2D>();
            other.gameObject.layer = TinyLayout.TinyLayer;
            other.transform.position = new Vector2(5f, 0f);
            var seen = new List<bool>();
            // Moves a collider to (x, 0), steps one frame and records whether the tester reports a
            // collision.
            void Move(Component collider, float x)
            {
                collider.transform.position = new Vector2(x, 0f);
                Engine.Frame();
                seen.Add(test.isColliding);
            }

            Move(wall, 0f);
            Move(other, 0f);
            Move(other, 5f);
            Move(wall, -5f);
            Move(other, 0f);
            Move(other, 5f);
            // Trace: the wall moves onto the tester (true). The tiny body moves on and off while
            // the wall stays (true, true). The wall leaves (false). The tiny body moves on and off
            // again (false, false) because its layer is not in the mask.
            Assert.Equal(new[] { true, true, true, false, false, false }, seen);
        }
    }
}

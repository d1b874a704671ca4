/*
 * Checks the audio and camera behaviours by reading values back from the FMOD Studio system and
 * from Unity components: global parameters, VCA volumes, biome and ambience labels, camera field
 * of view, light tint and post-processing. Global and Vca query FMOD directly, so the assertions
 * see what was pushed to FMOD rather than what the wrapper stores. The zone test places trigger
 * zones with Zone and walks the selected tiny into them with the pad. The camera test builds the
 * main camera, a volume profile and the day-cycle objects by hand.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class AudioCameraTests : EngineTest
    {
        static float Global(string name)
        {
            // Reads the current value of a global FMOD parameter by name.
            RuntimeManager.StudioSystem.getParameterByName(name, out float value);
            return value;
        }

        static float Vca(string name)
        {
            // VCAs are looked up by the path prefix "vca:/" followed by the given name.
            RuntimeManager.StudioSystem.getVCA("vca:/" + name, out FMOD.Studio.VCA vca);
            vca.getVolume(out float volume);
            return volume;
        }

        [Fact]
        public void GlobalParametersVolumesAndBiomeMusicSetTheFmodValues()
        {
            var updater = new GameObject("rain.params");
            updater.SetActive(false);
            // The names go in while the object is inactive, so the component sees both parameters
            // when it is enabled.
            SetField(updater.AddComponent<FMODGlobalParametersUpdater>(), "parameterNames", new List<string> { "rain", "wind" });
            updater.SetActive(true);
            // One call sets every listed parameter: wind is checked here, and disabling the object
            // then brings rain back to 0.
            updater.GetComponent<FMODGlobalParametersUpdater>().SetGlobalParameter(0.7f);
            Assert.Equal(0.7f, Global("wind"));
            updater.SetActive(false);
            Assert.Equal(0f, Global("rain"));

            var wrapper = FmodWrapper.Wrapper;
            // Normalized volumes are clamped, so 1.4 on MUSIC comes back as 1.
            wrapper.setVCAVolumeNormalized(SdStatics.VCA.MUSIC, 1.4f);
            wrapper.setVCAVolumeNormalized(SdStatics.VCA.SFX, 0.3f);
            wrapper.setVCAVolumeNormalized(SdStatics.VCA.SFX_INGAME, 0.3f);
            Assert.Equal(1f, wrapper.getVCAVolume(SdStatics.VCA.MUSIC));
            Assert.Equal(0.3f, Vca("SFX"));
            Assert.Equal(1f, Vca("SFX_INGAME"));
            wrapper.muteVCAVolume(SdStatics.VCA.SFX, true);
            Assert.Equal(0f, Vca("SFX"));
            // Unmuting restores a full volume of 1 rather than the earlier 0.3.
            wrapper.muteVCAVolume(SdStatics.VCA.SFX, false);
            Assert.Equal(1f, Vca("SFX"));

            // The save manager boots and gets 120 frames before the music calls below.
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            new GameObject("music-global-event").AddComponent<StudioEventEmitter>();
            // refresh runs after the music event object exists; the zone test keeps the same
            // order.
            wrapper.refresh();
            wrapper.Biomes.onEnterBiome(SdStatics.FMODBiome.swamp);
            // Entering a biome sets its label and puts the biome state at intro.
            Assert.Equal("biomes : swamp", wrapper.fmBiomes.stringify());
            Assert.Equal("biome_states : intro", wrapper.fmBiomePhases.stringify());

            var music = new GameObject("music").AddComponent<SDMusicParametersUpdater>();
            music.musicParams = new FmodWrapper.MusicParams { biomeName = SdStatics.FMODBiome.forest, biomeState = SdStatics.FMODBiomeState.phase_2 };
            // The params name forest while the current biome is swamp, so phase_2 is not applied;
            // it is applied once biomeName matches swamp.
            music.updateMusic();
            Assert.Equal("biome_states : intro", wrapper.fmBiomePhases.stringify());
            music.musicParams.biomeName = SdStatics.FMODBiome.swamp;
            music.updateMusic();
            Assert.Equal("biome_states : phase_2", wrapper.fmBiomePhases.stringify());
            // Entering another biome keeps the state set by the music updater instead of going
            // back to intro.
            wrapper.Biomes.onEnterBiome(SdStatics.FMODBiome.forest);
            Assert.Equal("biome_states : phase_2", wrapper.fmBiomePhases.stringify());
        }

        /// <summary>
        /// Adds a trigger polygon child spanning x from left to right and y from -2 to 4 in the
        /// handler's space, then adds T to the same object; a tiny standing near y = 0 is inside
        /// when its x is in range.
        /// </summary>
        static T Zone<T>(GameObject handler, string name, float left, float right) where T : Component
        {
            var zone = new GameObject(name);
            zone.transform.SetParent(handler.transform, false);
            var poly = zone.AddComponent<PolygonCollider2D>();
            poly.points = new[] { new Vector2(left, -2), new Vector2(right, -2), new Vector2(right, 4), new Vector2(left, 4) };
            poly.isTrigger = true;
            return zone.AddComponent<T>();
        }

        [Fact]
        public void MusicAndAmbienceZonesFollowTheSelectedTiny()
        {
            var pad = TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);
            new GameObject("music-global-event").AddComponent<StudioEventEmitter>();
            var wrapper = FmodWrapper.Wrapper;
            wrapper.refresh();
            wrapper.Biomes.onEnterBiome(SdStatics.FMODBiome.forest);

            var music = new GameObject("music.zones");
            music.SetActive(false);
            music.AddComponent<SDMusicZonesHandler>();
            // Zones are created and wired into the handler while it is inactive, so its zone array
            // is filled when it is enabled.
            Zone<SDMusicZone>(music, "forest.deep", 4, 8).musicParams = new FmodWrapper.MusicParams { biomeName = SdStatics.FMODBiome.forest, biomeState = SdStatics.FMODBiomeState.phase_3 };
            music.GetComponent<SDMusicZonesHandler>().zones = music.GetComponentsInChildren<PolygonCollider2D>(true);
            music.SetActive(true);
            var ambience = new GameObject("ambience.zones");
            ambience.SetActive(false);
            ambience.AddComponent<SDAmbianceZonesHandler>();
            Zone<Transform>(ambience, "inside_trunk", 4, 8);
            ambience.GetComponent<SDAmbianceZonesHandler>().zones = ambience.GetComponentsInChildren<PolygonCollider2D>(true);
            ambience.SetActive(true);
            Engine.Frames(30);
            // At x = 0 the tiny is outside both zones, so the state is still intro.
            Assert.Equal("biome_states : intro", wrapper.fmBiomePhases.stringify());

            pad.leftStick.Set(Vector2.right);
            // About 55 frames of walking right take the tiny into the 4..8 zone; the stick is then
            // released so it stops inside.
            Engine.Frames(55);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(10);
            Assert.InRange(tiny.transform.position.x, 4f, 8f);
            // Entering on foot applies the zone's phase_3 and sets biome_change_by_foot to 1, and
            // the ambience label is taken from the zone object's name.
            Assert.Equal("biome_states : phase_3", wrapper.fmBiomePhases.stringify());
            Assert.Equal(1f, Global("biome_change_by_foot"));
            Assert.Equal("AmbienceType : inside_trunk", wrapper.ambience.stringify());
        }

        [Fact]
        public void ZoomHourSunTintAndStormFlashSetTheCameraAndLights()
        {
            var cam = new GameObject("camera");
            cam.tag = "MainCamera";
            var camera = cam.AddComponent<Camera>();
            cam.AddComponent<Cinemachine.CinemachineBrain>();
            var profile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
            var adjustments = profile.Add<UnityEngine.Rendering.Universal.ColorAdjustments>();
            var volume = new GameObject("volume").AddComponent<UnityEngine.Rendering.Volume>();
            volume.transform.SetParent(cam.transform, false);
            volume.profile = profile;

            var target = new GameObject("tiny").transform;
            var point = new GameObject("point").transform;
            target.position = new Vector3(11, 0, 0);
            var vgo = new GameObject("vcam");
            vgo.SetActive(false);
            var vcam = vgo.AddComponent<Cinemachine.CinemachineVirtualCamera>();
            vcam.Follow = target;
            var zoom = vgo.AddComponent<CinemachineDistanceFromPointZoom>();
            zoom.referencePoint = point;
            zoom.damping = 0;
            // With damping 0 the field of view reaches its target within the two frames waited.
            vgo.SetActive(true);
            Engine.Frames(2);
            // The expected field of view is 75 at a distance of 11 from the reference point and 90
            // at a distance of 30.
            Assert.Equal(75f, camera.fieldOfView, 3);
            target.position = new Vector3(0, 30, 0);
            Engine.Frames(2);
            Assert.Equal(90f, camera.fieldOfView, 3);

            var dusk = new Color(1, 0.5f, 0.2f, 1);
            var stars = ScriptableObject.CreateInstance<DataStarlightProfil>();
            stars.moments = new[]
            {
                new StarlightMoment { moment = StarlightMoments.jour, tint = Color.white },
                new StarlightMoment { moment = StarlightMoments.crepuscule, tint = dusk },
                new StarlightMoment { moment = StarlightMoments.nuit, tint = Color.blue }
            };
            var root = new GameObject("starlight");
            root.SetActive(false);
            var starlight = root.AddComponent<Starlight>();
            starlight.defaultProfil = stars;
            starlight.sun = root.AddComponent<StarlightSun>();
            starlight.sun.uLight = root.AddComponent<UnityEngine.Rendering.Universal.Light2D>();
            root.SetActive(true);
            Engine.Frames(10);
            // Setting hour 18 picks the crepuscule moment and the night half, and pushes the
            // hour's numeric value to the DayNightCycle parameter.
            starlight.setTime(StarlightHours.h18);
            Assert.Equal(StarlightMoments.crepuscule, starlight.currentMoment);
            Assert.Equal(StarlightHalfDay.night, starlight.currentHalf);
            Assert.Equal((float)StarlightHours.h18, Global("DayNightCycle"));
            // The sun tint is not set at once; it reaches the dusk colour within 60 frames.
            Assert.NotEqual(dusk, starlight.sun.uLight.color);
            Engine.Frames(60);
            Assert.Equal(dusk, starlight.sun.uLight.color);

            var storm = cam.AddComponent<StormEffect>();
            // The curve rises to 1 at its middle and falls back to 0, so the flash peaks partway
            // and then fades.
            storm.curveProgress = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            Engine.Frame();
            storm.StartLightning();
            Engine.Frames(24);
            // About 24 frames in, exposure is above 2 and saturation below -50; 30 frames later
            // exposure is back at 0.
            Assert.True(adjustments.postExposure.value > 2f);
            Assert.True(adjustments.saturation.value < -50f);
            Engine.Frames(30);
            Assert.Equal(0f, adjustments.postExposure.value, 3);
        }
    }
}

/*
 * Boots to the home menu and checks several systems end to end: the circle fade covering and
 * revealing, the debug overlay opening on all four d-pad directions and switching tabs, the
 * save-clear button, the master volume surviving a restart, and an achievement unlocking through
 * Steam after a save. LayOutDebugor builds the overlay inactive and adds an input map only when
 * none exists.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class StandInJobsTests : EngineTest
    {
        static void Boot()
        {
            GameBoot.Start();
            // A non-positive result fails the test, with the text from Waiting as the message.
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
        }

        [Fact]
        public void ScreenTransitionCoversToBlackAndRevealsToEmpty()
        {
            Boot();
            var fade = CircleFadeTransition.instance;
            var pivot = new GameObject("pivot").transform;

            // Ninety frames are allowed for each fade to finish before its task status is read.
            var cover = fade.asyncFadeToTransform(pivot, CircleFadeTransition.COVER);
            Engine.Frames(90);
            Assert.Equal(UniTaskStatus.Succeeded, cover.Status);
            Assert.True(fade.IsBlackScreen);

            var reveal = fade.asyncFadeToTransform(pivot, CircleFadeTransition.REVEAL);
            Engine.Frames(90);
            Assert.Equal(UniTaskStatus.Succeeded, reveal.Status);
            Assert.True(fade.IsEmptyScreen);
        }

        /// <summary>
        /// The debug overlay as the boot scene lays it out: the view over its tabs, and the input map that routes the pad.
        /// </summary>
        static TiniesDebugorView LayOutDebugor()
        {
            var root = new GameObject("debugor");
            root.SetActive(false);
            var view = root.AddComponent<TiniesDebugorView>();
            new GameObject("save").AddComponent<DebugTiniesSave>().transform.SetParent(root.transform);
            new GameObject("events").AddComponent<DebugTiniesEvents>().transform.SetParent(root.transform);
            root.SetActive(true);
            // An existing input map is reused, so there is never a second one.
            if (TiniesInputMap.instance == null)
                new GameObject("inputmap").AddComponent<TiniesInputMap>();
            return view;
        }

        [Fact]
        public void FourDpadDirectionsOpenTheDebugorAndWestEastSwitchItsTabs()
        {
            GameBoot.Start();
            var pad = InputSystem.AddDevice<Gamepad>();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var view = LayOutDebugor();
            Engine.Frames(5);
            var save = view.GetTab<DebugTiniesSave>();
            var events = view.GetTab<DebugTiniesEvents>();

            // Holding all four directions together opens the overlay on the save tab.
            pad.dpad.up.Press();
            pad.dpad.down.Press();
            pad.dpad.left.Press();
            pad.dpad.right.Press();
            Assert.True(view.visible);
            Assert.True(save.IsVisible);

            pad.dpad.up.Release();
            pad.dpad.down.Release();
            pad.dpad.left.Release();
            pad.dpad.right.Release();
            // Records which tab is showing now, so the right and left presses can each be checked
            // as a swap from it.
            bool onSave = save.IsVisible;
            pad.dpad.right.Press();
            pad.dpad.right.Release();
            Assert.Equal(!onSave, save.IsVisible);
            Assert.Equal(onSave, events.IsVisible);
            pad.dpad.left.Press();
            Assert.Equal(onSave, save.IsVisible);
            Assert.Equal(!onSave, events.IsVisible);
        }

        [Fact]
        public void SaveClearButtonClearsAndWritesTheSave()
        {
            GameBoot.Start();
            var keyboard = InputSystem.AddDevice<Keyboard>();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var finger = new GameObject("finger").AddComponent<DebugorTests.Finger>();
            LayOutDebugor();
            Engine.Frames(5);
            SaveViewEvents.PostFsms.sendPostcard("door_opened");
            // Saves, then allows ninety frames before checking that the postcard has reached the
            // save file on disk.
            SaveMgr.edSave("test");
            Engine.Frames(90);
            Assert.Contains("door_opened", System.IO.File.ReadAllText(Application.persistentDataPath + "/saves/save.save"));

            // Sets the finger to press F8 on the keyboard, then presses the button labelled save
            // (clear).
            finger.press = () => keyboard[Key.F8].Press();
            GUI.Press("save (clear)");
            Engine.Frames(90);

            Assert.False(SaveViewEvents.PostFsms.hasPostcard("door_opened"));
            // Unloading and booting the save runtime again reloads it, so this second check shows
            // the clear was written, not only applied in memory.
            SaveMgr.unloadRuntime();
            SaveMgr.runtimeBoot();
            Assert.False(SaveViewEvents.PostFsms.hasPostcard("door_opened"));
        }

        [Fact]
        public void ChangedVolumeIsBackAfterTheProgramStartsAgain()
        {
            Boot();
            float before = TiniesUserConfs.audio_volume_master.get();
            // Picks a value that differs from the current one, so the check cannot pass by chance.
            float changed = before == 0.25f ? 0.5f : 0.25f;
            TiniesUserConfs.audio_volume_master.set(changed);
            Application.Quit();

            Boot();
            // Reads the volume back through a new master VCA volume object instead of the user
            // setting.
            Assert.Equal(changed, new TonfAudioVolume(SdStatics.VCA.MASTER).get());
            // Restores the original volume and saves the prefs, so later runs start from it.
            TiniesUserConfs.audio_volume_master.set(before);
            PlayerPrefs.Save();
        }

        [Fact]
        public void AchievementWhoseConditionsHoldIsUnlockedAfterASave()
        {
            Boot();
            // The achievements' objects and database as the boot scene and its assets hold them.
            var achievement = ScriptableObject.CreateInstance<TachievementCheck>();
            achievement.identity.UID = "ACH_DOOR";
            // The achievement's only condition is the door_opened postcard in the fsms post
            // office.
            achievement.ticonds = new DalteLix.Tico.Ticond[] { new TicondPostcard { postOfficeUid = "fsms", postcardUid = "door_opened" } };
            var database = ScriptableObject.CreateInstance<DataAchievements>();
            database.achievements.Add(achievement);
            var tinies = new GameObject("achievements");
            tinies.SetActive(false);
            var achievements = tinies.AddComponent<TiniesAchievements>();
            // The private fields are set while the object is inactive, so they are in place before
            // its components wake.
            SetField(achievements, "database", database);
            SetField(achievements, "allUnlocked", new System.Collections.Generic.List<DataAchievement>());
            tinies.AddComponent<SteamTiniesAchievements>();
            tinies.SetActive(true);
            Engine.Frames(5);

            SaveViewEvents.PostFsms.sendPostcard("door_opened");
            SaveMgr.saveDebug();
            Engine.Frames(90);

            // Both the Steam user stats and the Steam achievements component must report the
            // achievement as unlocked.
            Assert.True(Steamworks.SteamUserStats.GetAchievement("ACH_DOOR", out bool achieved) && achieved);
            Assert.True(SteamTiniesAchievements.Instance.isUnlock(achievement));
        }
    }
}

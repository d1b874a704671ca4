/*
 * Drives the debug tools in a booted game. Key presses on the time speeder change Time.timeScale,
 * and the unlocker opens powers and logs a flow line. A debug save reports its timing, and a
 * gamepad combination plus the atoms button writes one dump file. Every Unity log message is kept
 * in a list so the test can look for these lines later. A second test exports framerate zones
 * under a comma-decimal culture and reads the numbers back from the JSON.
 */
using System.Collections.Generic;
using System.IO;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class DebugJobsTests : EngineTest
    {
        [Fact]
        public void SpeederKeysUnlockerPowersDumpAndFlowLogs()
        {
            var logs = new List<string>();
            Application.LogCallback keep = (text, stack, type) => logs.Add(text);
            Application.logMessageReceived += keep;
            GameBoot.Start();
            var keyboard = InputSystem.AddDevice<Keyboard>();
            var pad = InputSystem.AddDevice<Gamepad>();
            // RunUntilHomeMenu(3600) must return a positive value; if it does not,
            // GameBoot.Waiting() is shown as the failure message.
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var finger = new GameObject("finger").AddComponent<DebugorTests.Finger>();
            var root = new GameObject("debugor");
            // The root is inactive while the view and its two child tools are added, so none of
            // them starts until SetActive(true) below, when all three are in place.
            root.SetActive(false);
            root.AddComponent<TiniesDebugorView>();
            new GameObject("sanity").AddComponent<DebugTiniesSanity>().transform.SetParent(root.transform);
            new GameObject("speeder").AddComponent<DebugTimeSpeeder>().transform.SetParent(root.transform);
            root.SetActive(true);
            Engine.Frames(10);

            // Each key is pressed before the frame and Finger releases it during that frame, so
            // the speeder sees one press per step. Minus takes the scale from 1 to 2, and a second
            // Minus takes it back to 1.
            keyboard[Key.Minus].Press();
            finger.press = () => keyboard[Key.Minus].Release();
            Engine.Frame();
            Assert.Equal(2f, Time.timeScale);
            keyboard[Key.Minus].Press();
            finger.press = () => keyboard[Key.Minus].Release();
            Engine.Frame();
            Assert.Equal(1f, Time.timeScale);
            // Equals gives a 5x scale that still holds after 60 frames and is back to 1 after 30
            // more, so the boost lasts somewhere between 61 and 91 frames.
            keyboard[Key.Equals].Press();
            finger.press = () => keyboard[Key.Equals].Release();
            Engine.Frame();
            Assert.Equal(5f, Time.timeScale);
            Engine.Frames(60);
            Assert.Equal(5f, Time.timeScale);
            Engine.Frames(30);
            Assert.Equal(1f, Time.timeScale);

            // Each power is checked as locked first, so the assert after the unlock call shows
            // that the unlocker changed it.
            Assert.False(SaveViewEvents.isPowerUnlocked(GameplayFeaturePower.powerMiner));
            DebugUnlocker.unlockPowerBasics();
            Assert.True(SaveViewEvents.isPowerUnlocked(GameplayFeaturePower.powerMiner));
            Assert.False(SaveViewEvents.isPowerV2Unlocked(GameplayFeaturePower.powerDiver));
            DebugUnlocker.unlockPowerUpgrades();
            Assert.True(SaveViewEvents.isPowerV2Unlocked(GameplayFeaturePower.powerDiver));
            Assert.Contains(logs, l => l.Contains("@flow:unlock pwr v2:powerDiver"));
            // The 120 frames let the debug save run; its [HEAVY] timing line is checked at the end
            // of the test.
            SaveMgr.saveDebug();
            Engine.Frames(120);

            // Old dumps are deleted so the file search below finds only the file written by this
            // press.
            string dumps = Path.Combine(Application.dataPath, "Dumps");
            if (Directory.Exists(dumps))
                Directory.Delete(dumps, true);
            // All four d-pad directions are held while the atoms button is pressed. Two frames
            // later exactly one *_TiniesAtom.dump exists, and it lists the speeder object with its
            // component type.
            pad.dpad.up.Press();
            pad.dpad.down.Press();
            pad.dpad.left.Press();
            pad.dpad.right.Press();
            GUI.Press("atoms");
            Engine.Frames(2);
            string[] files = Directory.GetFiles(dumps, "*_TiniesAtom.dump");
            Assert.Single(files);
            Assert.Contains("speeder<DebugTimeSpeeder>", File.ReadAllText(files[0]));

            // The handler is removed before the last check so later messages cannot change the
            // list.
            Application.logMessageReceived -= keep;
            Assert.Contains(logs, l => l.StartsWith("[HEAVY] save,debug | <b>took 1.1"));
        }

        /// <summary>
        /// Zone used for the export, with only its name set.
        /// </summary>
        class Zone : IFramerateCrawler
        {
            public string ZoneName => "hall";
        }

        [Fact]
        public void FramerateZonesExportAsJsonUnderACommaDecimalCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // fr-FR writes 1.5 as "1,5", yet the asserts expect the exported JSON to hold numbers
            // that parse back as 1.5 and 2.25.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try
            {
                var tracker = new GameObject("tracker").AddComponent<FramerateTracker>();
                tracker.EnterZone(new Zone(), new Vector3(1.5f, 0f, 2.25f));
                tracker.ExportZones();
                string json = File.ReadAllText(Path.Combine(Application.dataPath + "/../Tracker", "export_zones.json"));
                var zone = Newtonsoft.Json.Linq.JObject.Parse(json)["zones"][0];
                Assert.Equal(1.5f, (float)zone["originX"]);
                Assert.Equal(2.25f, (float)zone["originZ"]);
            }
            finally
            {
                // The culture is restored in finally so the change does not carry into tests that
                // run after this one.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}

/*
 * Checks two logging paths. Flow steps must reach the text buffer of the events debug layer, and a
 * channel logger must print through Winston only at or above the current level. Winston.level is
 * static, so the test saves it and puts it back in finally, along with removing its log handler.
 */
#define DEVELOPMENT_BUILD
using System.Collections.Generic;
using System.Reflection;
using DalteLix.Debug;
using DalteLix.Host;
using debugor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class DebugLogTests : EngineTest
    {
        static string EventsTab(DebugTiniesEvents events)
        {
            // The logs field is private and declared on DebugLayer, so it is looked up on that
            // type with the NonPublic and Instance flags rather than on DebugTiniesEvents.
            var logs = (DebugGuiLog)typeof(DebugLayer).GetField("logs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(events);
            return logs.Statics.getOutput();
        }

        [Fact]
        public void FlowLinesReachTheEventsTab()
        {
            GameBoot.Start();
            // The component is created before the boot runs, so it records the boot's own lines,
            // such as the framerate-stability wait.
            var events = new GameObject("debug-events").AddComponent<DebugTiniesEvents>();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0);

            Assert.Contains("wait : framerate stability", EventsTab(events));
            TiniesEvents.logFlowStep("flow.step");
            Assert.EndsWith("flow.step", EventsTab(events));
        }

        /// <summary>
        /// This file is compiled as the game's own files are in a development build, with the logger's calls in.
        /// </summary>
        [Fact]
        public void ChannelLoggerPrintsThroughWinston()
        {
            var lines = new List<string>();
            Application.LogCallback keep = (message, stackTrace, type) => lines.Add(message);
            Application.logMessageReceived += keep;
            LogLevel level = Winston.level;
            try
            {
                Winston.level = LogLevel.Info;
                var logger = new DalteLix.Debug.Logger("pubsub");
                logger.LogInfo("subscribed");
                // Info is the threshold, so only the Info line should reach Unity's log;
                // Assert.Single below fails if the Debug line also got through.
                logger.LogDebug("below the level");

                string line = Assert.Single(lines);
                // The channel name appears upper-cased, just before the closing color tag and the
                // message.
                Assert.Contains(">PUBSUB</color>] subscribed", line);
            }
            finally
            {
                Winston.level = level;
                Application.logMessageReceived -= keep;
            }
        }
    }
}

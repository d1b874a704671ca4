/*
 * Builds a text report of platform, app version, OS, core count and screen size and mode, then
 * logs it or returns it as a string. Subclasses extend the report by overriding doStringify and
 * appending to the builder from the base call.
 */
using System;
using System.Text;
using UnityEngine;

namespace fwp.hardware
{
    /// <summary>
    /// Report of the machine the game runs on. The last one created is the instance.
    /// </summary>
    public class Hardware
    {
        protected static Hardware instance;

        public Hardware()
        {
            instance = this;
        }

        public void log()
        {
            Debug.Log(stringify());
        }

        public string stringify()
        {
            return doStringify().ToString();
        }

        protected virtual StringBuilder doStringify()
        {
            var txt = new StringBuilder();
            txt.AppendLine("[HARDWARE]");
            txt.AppendLine("platform: " + Application.platform);
            txt.AppendLine("version: " + Application.version);
            txt.AppendLine("os: " + Environment.OSVersion);
            txt.AppendLine("cpu.cores: " + Environment.ProcessorCount);
            // Example line: "screen: 1920x1080 fullscreen".
            txt.AppendLine("screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed"));
            return txt;
        }
    }
}

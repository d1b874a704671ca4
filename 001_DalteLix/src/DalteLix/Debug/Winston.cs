/*
 * Drops messages above a shared threshold and sends the rest to the Unity console method that
 * matches their severity. Each message is prefixed with the frame count and a colored, upper-cased
 * channel tag. A channel's color comes from hashing its name to six hex digits and raising that
 * color to full brightness, and it is cached per channel.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DalteLix.Debug
{
    using Debug = UnityEngine.Debug;

    public static class Winston
    {
        /// <summary>
        /// Every Logger shares this threshold, and WinstonSettingsController overwrites it at
        /// Start.
        /// </summary>
        public static LogLevel level { get; set; } = LogLevel.Warning;

        public const string WINSTON = "WINSTON";

        static readonly Dictionary<string, string> colors = new Dictionary<string, string>();

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(WINSTON)]
        public static void Log(LogLevel level, string channel, string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            // A level whose enum value is numerically greater than the threshold is dropped, so
            // the order of the LogLevel members decides what passes.
            if ((int)level > (int)Winston.level) return;
            var logMessage = GenerateLogMessage(channel, message, callingMethod);

            switch (level)
            {
                case LogLevel.Error:   Debug.LogError(logMessage, context); break;
                case LogLevel.Warning: Debug.LogWarning(logMessage, context); break;
                case LogLevel.Info:
                case LogLevel.Verbose:
                case LogLevel.Debug:
                case LogLevel.Silly:   Debug.Log(logMessage, context); break;
            }
        }

        private static string GenerateLogMessage(string channel, string message, string callingMethod)
        {
            return $"[{Time.frameCount}] [{Colorize(channel)}] {message}\n{callingMethod}";
        }

        static string Colorize(string channel)
        {
            // The channel must not be null, because it is a dictionary key. The cache key keeps
            // the original case while the displayed tag is upper-cased.
            if (!colors.TryGetValue(channel, out string color))
            {
                color = ToVisible(ToHexColor(Animator.StringToHash(channel)));
                colors.Add(channel, color);
            }

            return "<color=#" + color + ">" + channel.ToUpper() + "</color>";
        }

        static string ToHexColor(int hash)
        {
            // A negative hash formats as eight two's-complement digits. Only the low six hex
            // digits are kept, so 0x12345678 gives 345678, and 0x1A2B is padded to 001A2B.
            string color = hash.ToString("X");

            if (color.Length >= 6)
            {
                return color.Substring(color.Length - 6, 6);
            }
            else
            {
                return new string('0', 6 - color.Length) + color;
            }
        }

        static string ToVisible(string color)
        {
            ColorUtility.TryParseHtmlString("#" + color, out Color col);
            Color.RGBToHSV(col, out float h, out float s, out float v);
            // Keeps hue and saturation but replaces brightness with GetColorBrightness(), so a
            // dark hash color like 001A2B still shows as a vivid one.
            return ColorUtility.ToHtmlStringRGB(Color.HSVToRGB(h, s, GetColorBrightness()));
        }

        static float GetColorBrightness()
        {
            return 1f;
        }
    }
}

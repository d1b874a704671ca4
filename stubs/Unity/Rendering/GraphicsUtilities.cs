// Stand-in for UnityEngine's Graphics, ColorUtility, SortingLayer and MaterialPropertyBlock: nothing is drawn; texture copies, colour strings and layer ids are real.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            // Only a copy from one Texture2D to another does anything in this stub; any other pair
            // of textures, such as render textures, is passed over without a copy or an error,
            // where Unity copies them on the GPU.
            if (src is Texture2D from && dst is Texture2D to)
            {
                if (from.width != to.width || from.height != to.height)
                {
                    Debug.LogError("Graphics.CopyTexture called with mismatching texture sizes");
                    return;
                }
                to.SetPixels(from.GetPixelsUnsafe());
            }
        }
    }

    public static class ColorUtility
    {
        private static readonly Dictionary<string, string> s_Named = new Dictionary<string, string>
        {
            { "red", "FF0000FF" }, { "cyan", "00FFFFFF" }, { "blue", "0000FFFF" }, { "darkblue", "0000A0FF" },
            { "lightblue", "ADD8E6FF" }, { "purple", "800080FF" }, { "yellow", "FFFF00FF" }, { "lime", "00FF00FF" },
            { "fuchsia", "FF00FFFF" }, { "white", "FFFFFFFF" }, { "silver", "C0C0C0FF" }, { "grey", "808080FF" },
            { "gray", "808080FF" }, { "black", "000000FF" }, { "orange", "FFA500FF" }, { "brown", "A52A2AFF" },
            { "maroon", "800000FF" }, { "green", "008000FF" }, { "olive", "808000FF" }, { "navy", "000080FF" },
            { "teal", "008080FF" }, { "aqua", "00FFFFFF" }, { "magenta", "FF00FFFF" }
        };

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString))
                return false;
            string hex;
            if (htmlString[0] == '#')
            {
                hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    string wide = "";
                    foreach (char c in hex)
                        wide += new string(c, 2);
                    hex = wide;
                }
                if (hex.Length == 6)
                    hex += "FF";
                if (hex.Length != 8)
                    return false;
            }
            else if (!s_Named.TryGetValue(htmlString.ToLowerInvariant(), out hex))
                return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return false;
            color = new Color((v >> 24 & 0xFF) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        private static int ToByte(float v) => Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
    }

    public struct SortingLayer
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };

        static SortingLayer()
        {
            StandIn.Engine.Resetting += () => s_Names.RemoveRange(1, s_Names.Count - 1);
        }

        // No project settings: every named layer exists, with an id given on first use ("Default" is 0).
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name))
                return 0;
            int id = s_Names.IndexOf(name);
            if (id < 0)
            {
                s_Names.Add(name);
                id = s_Names.Count - 1;
            }
            return id;
        }

        internal static string IDToName(int id) => id >= 0 && id < s_Names.Count ? s_Names[id] : "";
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public MaterialPropertyBlock()
        {
        }

        internal MaterialPropertyBlock(MaterialPropertyBlock source)
        {
            CopyFrom(source);
        }

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            colors.Clear();
            if (source != null)
            {
                foreach (KeyValuePair<string, Color> pair in source.colors)
                    colors[pair.Key] = pair.Value;
            }
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : new Color(0f, 0f, 0f, 0f);
    }
}

// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture: nothing is drawn; a Texture2D keeps its pixels on the CPU and really encodes and decodes PNG.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public int mipmapCount { get; protected set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height, mipChain);
        }

        private void Resize(int width, int height, bool mipChain)
        {
            this.width = width;
            this.height = height;
            mipmapCount = mipChain ? (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) + 1 : 1;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge here, whatever wrapMode
            // holds; Unity clamps or repeats them according to the wrap mode.
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data in the texture");
            Array.Copy(colors, pixels, pixels.Length);
        }

        internal Color[] GetPixelsUnsafe() => pixels;

        /// <summary>
        /// Does nothing: the pixels live only in the CPU array and stay readable; Unity uploads
        /// them to the GPU, rebuilds mipmaps when asked, and with makeNoLongerReadable drops the
        /// CPU copy.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public byte[] EncodeToPNG()
        {
            using MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        row[1 + x * 4] = ToByte(c.r);
                        row[2 + x * 4] = ToByte(c.g);
                        row[3 + x * 4] = ToByte(c.b);
                        row[4 + x * 4] = ToByte(c.a);
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            using MemoryStream png = new MemoryStream();
            png.Write(PngSignature, 0, PngSignature.Length);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", idat.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // PNG only (8-bit grey, RGB, palette, grey+alpha, RGBA; not interlaced); the texture takes the image's size.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored and the texture stays readable after loading; in Unity,
            // true makes it non-readable.
            if (data == null || data.Length < PngSignature.Length || !data.AsSpan(0, PngSignature.Length).SequenceEqual(PngSignature))
                return false;
            int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = PngSignature.Length;
            while (pos + 8 <= data.Length)
            {
                int length = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length > data.Length)
                    return false;
                if (type == "IHDR")
                {
                    w = ReadInt(data, start);
                    h = ReadInt(data, start + 4);
                    depth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE")
                    palette = data.AsSpan(start, length).ToArray();
                else if (type == "tRNS")
                    paletteAlpha = data.AsSpan(start, length).ToArray();
                else if (type == "IDAT")
                    idat.Write(data, start, length);
                else if (type == "IEND")
                    break;
                pos = start + length + 4;
            }
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (w <= 0 || h <= 0 || depth != 8 || channels == 0 || interlace != 0 || (colorType == 3 && palette == null))
                return false;
            int stride = w * channels;
            byte[] raw = new byte[h * (stride + 1)];
            try
            {
                idat.Position = 0;
                using ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress);
                int read = 0;
                while (read < raw.Length)
                {
                    int n = z.Read(raw, read, raw.Length - read);
                    if (n == 0)
                        return false;
                    read += n;
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            byte[] previous = new byte[stride];
            byte[] current = new byte[stride];
            Color[] result = new Color[w * h];
            for (int row = 0; row < h; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, current, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? current[i - channels] : 0;
                    int b = previous[i];
                    int c = i >= channels ? previous[i - channels] : 0;
                    int add = filter switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => Paeth(a, b, c),
                        _ => 0
                    };
                    current[i] = (byte)(current[i] + add);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int i = x * channels;
                    Color color;
                    switch (colorType)
                    {
                        case 0:
                            color = new Color(current[i] / 255f, current[i] / 255f, current[i] / 255f, 1f);
                            break;
                        case 2:
                            color = new Color(current[i] / 255f, current[i + 1] / 255f, current[i + 2] / 255f, 1f);
                            break;
                        case 3:
                            int p = current[i] * 3;
                            if (p + 2 >= palette.Length)
                                return false;
                            float alpha = paletteAlpha != null && current[i] < paletteAlpha.Length ? paletteAlpha[current[i]] / 255f : 1f;
                            color = new Color(palette[p] / 255f, palette[p + 1] / 255f, palette[p + 2] / 255f, alpha);
                            break;
                        case 4:
                            color = new Color(current[i] / 255f, current[i] / 255f, current[i] / 255f, current[i + 1] / 255f);
                            break;
                        default:
                            color = new Color(current[i] / 255f, current[i + 1] / 255f, current[i + 2] / 255f, current[i + 3] / 255f);
                            break;
                    }
                    result[y * w + x] = color;
                }
                (previous, current) = (current, previous);
            }
            format = TextureFormat.RGBA32;
            Resize(w, h, mipmapCount > 1);
            pixels = result;
            return true;
        }

        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private static byte ToByte(float v) => (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static int ReadInt(byte[] data, int offset) => (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];

        private static void WriteInt(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            stream.Write(head, 0, 8);
            stream.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= i < 8 ? head[i] : body[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            stream.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useDynamicScale { get; set; }
        public bool useDynamicScaleExplicit { get; set; }
        public GraphicsFormat graphicsFormat { get; set; }
        public GraphicsFormat depthStencilFormat { get; set; }

        /// <summary>
        /// depth is ignored and nothing is allocated, so depthStencilFormat keeps its default; in
        /// Unity depth sets the bits of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Always reports success without allocating anything; Unity creates the GPU resource here
        /// and returns false when that fails.
        /// </summary>
        public bool Create() => true;

        /// <summary>
        /// Frees nothing, since Create allocated nothing; Unity releases the texture's GPU memory
        /// here.
        /// </summary>
        public void Release()
        {
        }
    }
}

/*
 * Holds the reveal texture, where black pixels are hidden and white ones are revealed, and edits
 * it on the CPU. DispelFogAt paints white inside an axis-aligned ellipse, Fill and ResetPixels set
 * every pixel, and Replace swaps or reloads the whole texture. Apart from Replace, none of these
 * edits reach the GPU until ApplyModifications calls Texture2D.Apply. The texture can be
 * serialized either as PNG bytes or as one bool per pixel.
 */
using System;
using System.Linq;
using UnityEngine;

namespace DalteLix.Map
{
    using Debug = UnityEngine.Debug;

    /// <summary>
    /// la texture de reveal
    /// </summary>
    [Serializable]
    public class FogTexture : MonoBehaviour
    {
        [SerializeField]
        Texture2D textureReveal;
        public Texture2D TexReveal => textureReveal;


        public Texture2D edGetTextureCopy()
        {

            Texture2D textureOrigin = textureReveal;
            Texture2D textureCopy = new(textureOrigin.width, textureOrigin.height, textureOrigin.format, textureOrigin.mipmapCount > 1);
            Graphics.CopyTexture(textureOrigin, textureCopy);
            return textureCopy;
        }

        public byte[] SerialToPng()
        {
            return textureReveal.EncodeToPNG();
        }

        public bool[] GetSerializedAsBools()
        {
            bool[] data = new bool[textureReveal.width * textureReveal.height];
            for (int x = 0; x < textureReveal.width; x++)
            {
                for (int y = 0; y < textureReveal.height; y++)
                {
                    // Stored row by row, starting from the bottom row: in a 2048-wide texture,
                    // pixel (3,1) is index 2051. Any red value above zero counts as revealed.
                    data[y * textureReveal.width + x] = textureReveal.GetPixel(x, y).r > 0;
                }
            }
            return data;
        }

        public Texture2D Replace(Texture2D tex)
        {
            // Only swaps the reference; materials bound to the previous texture are not updated
            // here.
            textureReveal = tex;
            ApplyModifications();
            Debug.Log("fog.replace(tex) : " + tex.name + " : " + tex.width + "x" + tex.height);
            return textureReveal;
        }

        public Texture2D Replace(byte[] png)
        {
            if (textureReveal == null)
            {
                Debug.Log("fog.create " + BaseMapLayer.TEX_SIZE);
                // A missing texture is first created at 2048x2048, and LoadImage then resizes it
                // to the PNG's own dimensions.
                textureReveal = new Texture2D(BaseMapLayer.TEX_SIZE, BaseMapLayer.TEX_SIZE);
            }
            if (png != null && png.Length > 0)
            {
                textureReveal.LoadImage(png);
                textureReveal.name = "reveal-serial";
            }
            else
            {
                // Null or empty input clears an existing texture to fully hidden.
                ResetPixels();
                textureReveal.name = "reveal-reset";
            }
            ApplyModifications();
            Debug.Log("fog.replace(png) " + textureReveal.name + " size:" + (png != null ? png.Length : 0), this);
            return textureReveal;
        }


        public void Fill()
        {
            textureReveal.SetPixels(Enumerable.Repeat(Color.white, textureReveal.width * textureReveal.height).ToArray());
        }


        public void ResetPixels()
        {
            textureReveal.SetPixels(Enumerable.Repeat(Color.black, textureReveal.width * textureReveal.height).ToArray());
        }


        public void DispelFogAt((int x, int y) center, (int x, int y) axis)
        {
            // Clamps the ellipse's bounding box to the texture, with exclusive upper bounds. A
            // zero or negative axis leaves an empty range, so nothing is written.
            int x1 = Mathf.Max(0, center.x - axis.x);
            int x2 = Mathf.Min(textureReveal.width, center.x + axis.x);
            int y1 = Mathf.Max(0, center.y - axis.y);
            int y2 = Mathf.Min(textureReveal.height, center.y + axis.y);

            (float x, float y) sqrAxis = (Mathf.Pow(axis.x, 2), Mathf.Pow(axis.y, 2));
            Color col = Color.white;

            for (int x = x1; x < x2; x++)
            {
                for (int y = y1; y < y2; y++)
                {
                    if (InsideEllipse(x, y, center, sqrAxis))
                    {
                        textureReveal.SetPixel(x, y, col);
                    }
                }
            }
        }

        bool InsideEllipse(int x, int y, (int x, int y) center, (float x, float y) sqrAxis)
        {
            // The ellipse test includes its edge. With center (100,100) and axes (10,5), pixel
            // (108,100) gives 64/100 = 0.64, which is inside. Pixel (100,105) gives exactly 1, but
            // row 105 lies outside the loop's exclusive bound.
            return (Mathf.Pow(x - center.x, 2) / sqrAxis.x) +
                   (Mathf.Pow(y - center.y, 2) / sqrAxis.y)
                   <= 1;
        }

        public void ApplyModifications()
        {
            textureReveal.Apply();
        }
    }
}

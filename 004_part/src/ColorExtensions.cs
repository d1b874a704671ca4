/*
 * Builds an opaque colour from 0–255 channel values; 255, 128, 0 gives 1, about 0.502, 0.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color ColorRGB255(float r, float g, float b)
    {
        return new Color()
        {
            a = 1,
            r = r/255,
            g = g/255,
            b = b/255
        };
    }
}

/*
 * Hands out colors from a fixed palette and tracks which are taken in a parallel flag array.
 * Consuming takes the first free entry and marks it used. With every entry taken, it returns new
 * Color() instead of the default color. Release frees the entry equal to the given color and
 * ignores colors outside the palette.
 */
using System;
using UnityEngine;

public class CircusColors
{
    private Color defaultColor;
    private Color[] colors;
    private bool[] used;

    public CircusColors(Color defaultColor, Color[] colors)
    {
        this.defaultColor = defaultColor;
        this.colors = colors;
        used = new bool[colors.Length];
    }
    
    public Color GetDefaultColor()
    {
        return defaultColor;
    }

    public Color ConsumeNextAvailableColor()
    {
        Color color = GetNextAvailableColor();

        MarkColorAsUsed(color);

        return color;
    }

    public Color GetNextAvailableColor()
    {
        int availableIndex = GetAvailableIndex();
        return availableIndex != -1 ? colors[availableIndex] : new Color();
    }

    private int GetAvailableIndex()
    {
        for (int i = 0; i < used.Length; i++)
        {
            if (!used[i]) return i;
        }
        return -1;
    }

    private void MarkColorAsUsed(Color color)
    {
        // Lookup is by value and finds the first match, so with duplicate palette colors only the
        // first copy is ever marked or freed.
        int index = Array.IndexOf(colors, color);
        if (index >= 0)
            used[index] = true;
    }

    public void Release(Color color)
    {
        int index = Array.IndexOf(colors, color);
        if (index >= 0)
            used[index] = false;
    }
}

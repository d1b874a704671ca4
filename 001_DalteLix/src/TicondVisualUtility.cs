/*
 * Lays out a row of Ticond visuals centred on a point, and hides them again. The public Display
 * first marks which conditions to show in a stack-allocated bool span, by default only the
 * unsatisfied ones. It then measures the visible row and places each visible item from left to
 * right with a fixed gap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TicondVisualUtility
{
    public static void Display(IReadOnlyList<DalteLix.Tico.Ticond> ticonds, Vector3 position, bool restrictToNotSatisfied = true, float horizontalSpacing = 0.3f) {
        Span<bool> visibles = stackalloc bool[ticonds.Count];

        ComputeVisibles(ticonds, restrictToNotSatisfied, ref visibles);
        Display(ticonds, ref visibles, position, horizontalSpacing);
    }

    private static void ComputeVisibles(IReadOnlyList<DalteLix.Tico.Ticond> ticonds, bool restrictToNotSatisfied, ref Span<bool> result)
    {
        for (int i = 0; i < result.Length; i++)
        {
            // With restrictToNotSatisfied false every item is visible; otherwise only the items
            // whose IsSatisfied is false.
            result[i] = !restrictToNotSatisfied || !ticonds[i].IsSatisfied();
        }
    }

    private static void Display(IReadOnlyList<DalteLix.Tico.Ticond> ticonds, ref Span<bool> visibles, Vector3 position, float horizontalSpacing)
    {
        float sizeX = ComputeHorizontalSizeOf(ticonds, ref visibles, horizontalSpacing);

        // Starts half the row width to the left of position, then moves right by half the first
        // width, treating each DisplayAt position as a centre. For two items of width 1 with
        // spacing 0.3, the row is 2.3 wide and the items sit at -0.65 and +0.65.
        Vector3 runningPosition = position - Vector3.right * sizeX * 0.5f;

        runningPosition += Vector3.right * GetFirstHorizontalSize(ticonds, ref visibles) * 0.5f;

        for (int i = 0; i < ticonds.Count; i++) {
            if(visibles[i] == false) {
                continue;
            }

            ticonds[i].DisplayAt(runningPosition);
            runningPosition.x += ticonds[i].GetVisualSize().x + horizontalSpacing;
        }
    }

    private static float ComputeHorizontalSizeOf(IReadOnlyList<DalteLix.Tico.Ticond> ticonds, ref Span<bool> visibles, float horizontalSpacing)
    {
        float sizeX = 0;

        for (int i = 0; i < ticonds.Count; i++) {
            if(visibles[i] == false) {
                continue;
            }

            sizeX += ticonds[i].GetVisualSize().x + horizontalSpacing;
        }

        // A row has one gap fewer than it has visible items: the loop adds a gap after each item,
        // and the last gap is taken back here.
        return sizeX - horizontalSpacing;
    }

    private static float GetFirstHorizontalSize(IReadOnlyList<DalteLix.Tico.Ticond> ticonds, ref Span<bool> visibles) {
        for (int i = 0; i < ticonds.Count; i++) {
            if(visibles[i] == false) {
                continue;
            }

            float sizeX = ticonds[i].GetVisualSize().x;
            // Visible items of zero width are passed over here.
            if(sizeX != 0) {
                return sizeX;
            }
        }

        return 0;
    }

    public static void Hide(IEnumerable<DalteLix.Tico.Ticond> ticonds)
    {
        if (ticonds == null) {
            return;
        }

        foreach(var ticond in ticonds) {
            ticond?.Hide();
        }
    }
}

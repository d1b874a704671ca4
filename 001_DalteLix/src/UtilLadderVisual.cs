/*
 * Keeps a ladder's sprite-shape body and its decorative bars in step with the ladder's height.
 * Setting a new top rewrites the two spline points, rebakes the mesh and collider, refreshes the
 * bounds and rebuilds the bars. The bar count comes from height, margins and preset spacing, and
 * the leftover space is spread according to the alignment. Each bar gets a random tilt and sprite,
 * and a stored seed makes those picks repeat on every rebuild.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;

public class UtilLadderVisual
{
    OisterLadder _ladder;

    public Vector3 topLocal;
    UIObjectListManager<SpriteRenderer> barsManager;

    // real bar spacing is the random spacing added when there's left margin in bars alignment computation
    float barRealSpacing;
    /// <summary>
    /// Vertical offset of the first bar that the alignment adds on top of the preset margin.
    /// </summary>
    float barDy;

    int? seed = null; // lazy init

    public UtilLadderVisual(OisterLadder ladder)
    {
        _ladder = ladder;

        if (barsManager == null)
        {
            barsManager = new UIObjectListManager<SpriteRenderer>(ladder.barsContainer, UpdateBar);
        }

        // Spline point 1 is the ladder top and point 0 stays at the local origin.
        topLocal = ladder.shapeController.spline.GetPosition(1);
    }

    public void validate()
    {
        if (_ladder.bbox.bbLocal.extents.x != _ladder.preset.boxWidth)
        {
            var ext = _ladder.bbox.bbLocal.extents;
            ext.x = _ladder.preset.boxWidth;
            _ladder.bbox.bbLocal.extents = ext;
        }
    }

    BarsAlignment GetRealAlignment(int barCount)
    {
        var reAlignment = _ladder.preset.alignment;

        // With a single bar there is no gap to stretch, so justify falls back to center, which
        // also avoids dividing by zero gaps in ApplyAlignment.
        if (reAlignment == BarsAlignment.JUSTIFY && barCount <= 1)
        {
            reAlignment = BarsAlignment.CENTER;
        }

        return reAlignment;
    }

    private void CheckInitSeed()
    {
        if (seed == null)
        {
            // The seed is drawn once and kept, so later rebuilds reproduce the same tilts and
            // sprites.
            seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        }
    }

    public void onLadderModified()
    {
        setShapeTopBottom(topLocal);
        _ladder.updateBounds();

        UpdateBars();
    }


    private void UpdateBar(SpriteRenderer bar, int index)
    {
        if (bar == null) return;
        var preset = _ladder.preset;

        // Bar y is margin + index × spacing + offset. For example, with margin 0.5, spacing 2 and
        // offset 0, bars sit at 0.5, 2.5 and 4.5.
        bar.transform.localPosition = new Vector3(0, preset.barMargin + index * barRealSpacing + barDy, 0);
        // These random draws follow the seeded state that UpdateBars sets, so they come out
        // identical for each rebuild.
        bar.transform.localRotation = Quaternion.Euler(0, 0, 0 + UnityEngine.Random.Range(-preset.maxBarRotation, preset.maxBarRotation));

        bar.sprite = preset.barSprites.database[UnityEngine.Random.Range(0, preset.barSprites.database.Length)];
    }
    public void setNewTop(Vector2 localTop)
    {
        topLocal = localTop;
        onLadderModified();
    }

    public void resetShape()
    {
        setNewTop(Vector2.up * 2);
    }

    private void setShapeTopBottom(Vector2 localTop)
    {
        var sscontroller = _ladder.shapeController;

        topLocal = localTop;

        sscontroller.spline.SetPosition(0, Vector2.zero);
        sscontroller.spline.SetPosition(1, localTop);
        // Mesh and collider are rebaked so the visual and the collision follow the new top.
        sscontroller.BakeMesh();
        sscontroller.BakeCollider();
        sscontroller.RefreshSpriteShape();
    }

    private void setShapeWorldTopBottom(Vector2 wldTop)
    {
        setShapeTopBottom(_ladder.transform.InverseTransformPoint(wldTop));
    }

    void UpdateBars()
    {
        // regen random values exactly the same each call
        CheckInitSeed();
        // This reseeds the shared UnityEngine.Random state, not a private generator.
        UnityEngine.Random.InitState(seed.Value);

        // sound bars only need to adapt to height
        var height = _ladder.getVisualHeight();

        int barCount = 0;
        var sprites = _ladder.preset.barSprites;
        if (sprites != null && sprites.database.Length > 0)
        {
            // bar area
            height -= _ladder.preset.barMargin * 2;

            // bars spacing
            barCount = Mathf.FloorToInt(height / _ladder.preset.barSpacing) + 1;

            // spread bar alignment
            var remainingMargin = height - ((barCount - 1) * _ladder.preset.barSpacing);

            // Spacing and offset must be set before UpdateList, because the list manager calls
            // UpdateBar, which reads them.
            ApplyAlignment(GetRealAlignment(barCount), remainingMargin, barCount);
        }

        // Without sprites the count stays 0 and the list is emptied.
        barsManager.UpdateList(barCount);
    }


    void ApplyAlignment(BarsAlignment realAlignment, float remainingMargin, int barCount)
    {
        var aSpacing = _ladder.preset.barSpacing;

        switch (realAlignment)
        {
            case BarsAlignment.JUSTIFY:
                barDy = 0;
                // The leftover is split between the gaps: leftover 1 over 2 gaps turns spacing 1.5
                // into 2.
                barRealSpacing = aSpacing + (remainingMargin / (barCount - 1));
                break;
            case BarsAlignment.CENTER:
                barDy = remainingMargin / 2;
                barRealSpacing = aSpacing;
                break;
            case BarsAlignment.TOP:
                barDy = 0;
                barRealSpacing = aSpacing;
                break;
            case BarsAlignment.BOTTOM:
                // The whole leftover goes into the offset, so bars shift up by it; center uses
                // half of it.
                barDy = remainingMargin;
                barRealSpacing = aSpacing;
                break;
        }
    }

    public void validateClearBars()
    {
        barsManager.clear();
        UpdateBars();
    }

    public void validateRandomizeSeed()
    {
        // The new seed only shows on the next bar rebuild.
        seed = null;
        CheckInitSeed();
    }

    public enum BarsAlignment
    {
        TOP, CENTER, BOTTOM, JUSTIFY
    }
}

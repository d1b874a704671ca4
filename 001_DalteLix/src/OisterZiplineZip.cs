/*
 * Moves one snapped tiny along a zipline rope with growing speed until it reaches the rope's end;
 * interacting releases it.
 */
using UnityEngine;

public class OisterZiplineZip : OisterTouchable
{
    [Header("zipper")]

    public BrainCritterTiny tiny = null;
    public float speed = 0f;

    /// <summary>
    /// Movement is computed for the rope point 2.5 units above the tiny and then shifted back down.
    /// </summary>
    private Vector2 zipOffset = new Vector2(0f, 2.5f);

    public override void StartInteraction(BrainBase brain, string action)
    {
        desnap();
    }

    public void desnap()
    {
        tiny = null;
    }

    public void snap(BrainCritterTiny tiny)
    {
        this.tiny = tiny;
    }

    /// <summary>
    /// return true when we reach the destination
    /// </summary>
    public bool updateOnZipline(OisterZipline zipline)
    {
        if (tiny == null) return true;

        // Speed grows each frame by frame time times the zipline factor. For example, with a
        // factor of 2 at 0.02 s per frame, speed rises by 0.04 per frame.
        speed += Time.deltaTime * zipline.ziplineSpeedFactor;
        var perfectPosition = Vector2.MoveTowards(tiny.position + zipOffset, zipline.endRopePoint, speed * Time.deltaTime);

        tiny.position = perfectPosition - zipOffset;
        
        // Arrival uses a 0.1-unit tolerance around the rope end. A released tiny also counts as
        // arrived.
        if (Vector2.Distance(perfectPosition, zipline.endRopePoint) <= 0.1f)
        {
            return true;
        }

        return false;
    }
}

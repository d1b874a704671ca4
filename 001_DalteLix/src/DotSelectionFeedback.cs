/*
 * Selection clip feedback that also shows its tiny dot once built.
 */
using UnityEngine;

public class DotSelectionFeedback : SelectionAnimotionFeedback
{
    [SerializeField] TinyDotSelection dot;

    protected override void build()
    {
        base.build();
        dot.show();
    }
}

/*
 * Selection dot that starts visible and shows or hides only its sprite renderer.
 */
using UnityEngine;

public class TinyDotSelection : TinyObjectUiWorld
{
    protected override bool hideOnStartup()
    {
        return false;
    }

    protected override void applyVisiblity(bool visible)
    {
        render.enabled = visible;
    }
}

/*
 * Hooks that switch a sprite between the two sorting layer IDs SineWaveRope uses as its front and
 * back, so the sprite can layer with the rope.
 */
using UnityEngine;

public class DoubleDutchAnimEvents : MonoBehaviour
{
    [SerializeField] private CareActivity_DoubleDutch doubleDutchActivity;
    [SerializeField] private SpriteRenderer sr;

    public void ChangeSortingOrderToFront()
    {
        sr.sortingLayerID = 489167591;
    }

    public void ChangeSortingOrderToBack()
    {
        sr.sortingLayerID = 71003931;
    }

    public void LaunchQTE()
    {
    }
}

/*
 * Sizes a visual to match its bounding box's local size, per axis unless that axis is ignored,
 * when a forced validation runs or onResize is called. A tiled sprite gets its draw size set;
 * otherwise the first SpriteRenderer under the visual is scaled.
 */
using UnityEngine;
using UnityEngine.U2D;


public class VisualResizer : TiniesAtom,iBoundingBoxHandler
{
    public BoundingBoxBounds bbox;
    public Transform visual;
    [Tooltip("pour les sprite qui utilisent les width/height en drawmode : tiled")]
    public SpriteRenderer bboxSprite;

    [Header("ignore")]
    public bool ignoreX=false;
    public bool ignoreY=false;

    protected override bool isGuide()
    {
        return true;
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);

        if (force) onResize();

    }

    public void onResize()
    {
        resizeSymbol();
    }

    protected virtual void resizeSymbol()
    {
        if (bbox == null) return;

        if (visual == null) return;
        
        if( bboxSprite!=null )
        {
            // The scale is reset to one so that the draw size alone sets the final extent.
            bboxSprite.transform.localScale = Vector3.one;
            var size = bboxSprite.size;

            if(ignoreX == false)
                size.x = bbox.bbLocal.size.x;

            if(ignoreY == false)
                size.y = bbox.bbLocal.size.y;

            bboxSprite.size = size;
        }
        else
        {
            // Inactive children are searched as well.
            var sprite = visual.GetComponentInChildren<SpriteRenderer>(true);   
            if(sprite!=null)
            {
                var scale = sprite.transform.localScale;

                // Example: a local box of 3 by 2 sets scale x to 3 and y to 2, leaving z
                // unchanged.
                if( ignoreX == false)
                    scale.x = bbox.bbLocal.size.x;

                if (ignoreY == false)
                    scale.y = bbox.bbLocal.size.y;

                sprite.transform.localScale = scale;
            }
        }


    }

}

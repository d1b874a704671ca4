/*
 * Wraps a UI Image whose sprite can be set, read and checked; each call tolerates an unassigned
 * Image, and Init only logs a warning about it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.UIComponent
{
    using Debug = UnityEngine.Debug;

    public class UIComponentImage : UIComponent
    {
        [Header("Components")]
        public Image image;
        public override void Init(){

            base.Init ();

            if (image == null)
                Debug.LogWarning("no image in component image ?",this);

        }

        public void SetContent(Sprite sprite)
        {

            if(image==null)
                return;

            image.sprite = sprite;
            // A null sprite disables the Image, so an empty slot draws nothing.
            image.enabled = image.sprite != null;

        }

        public Sprite GetContent()
        {
            if (image == null)
                return null;

            return image.sprite;

        }

        public bool HasContent(){ 
            return image != null && image.sprite != null; 
        }
    }
}

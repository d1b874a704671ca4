/*
 * Tints a background Image and sets the icon sprite directly, without the enabling that SetContent
 * does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.UIComponent
{
    public class UIComponentImageBkg : UIComponentImage
    {
        [SerializeField] Image bkg;
        public void SetupIconAndBkg(Sprite imageIcon, Color bkgColor)
        {
            bkg.color = bkgColor;
            image.sprite = imageIcon;
        }
    }
}

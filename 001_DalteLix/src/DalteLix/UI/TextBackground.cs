using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DalteLix.UI
{
    /// <summary>
    /// Description : component responsible to display a background image only if the text component has some text.
    /// Provides an image and the related text in a specific child <see cref="TextMeshProUGUI"/> component
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class TextBackground : UIBehaviour
    {
        #region Private Fields

        private Image image;
        private TextMeshProUGUI text;

        #endregion Private Fields

        #region Protected Methods

        protected TextBackground() { }

        protected override void Awake()
        {
            base.Awake();

            image = GetComponent<Image>();
            // Takes the first TextMeshProUGUI found on this object or its children.
            text = GetComponentInChildren<TextMeshProUGUI>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Evaluated only when the component is enabled. Later text changes do not toggle the
            // image. Whitespace-only text counts as empty.
            image.enabled = !string.IsNullOrWhiteSpace(text.text);
        }

        #endregion Protected Methods
    }
}

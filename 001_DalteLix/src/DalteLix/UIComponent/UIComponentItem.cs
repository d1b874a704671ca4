/*
 * Holds an item's id, name, description and icon, and mirrors them onto optional text and image
 * sub-components that Init registers as children. Every SetContent overload funnels into the
 * four-argument one, filling gaps with empty strings or a null icon. It also switches an optional
 * feedback animation and a grayed icon state.
 */
using DalteLix.Anify;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.UIComponent
{
    public class UIComponentItem : UIComponentComposite
    {
        [Header("Components")]
        public UIComponentText uiName;
        public UIComponentText uiDescription;
        public UIComponentImage uiIcon;

        [SerializeReference, SubclassSelector]
        public UniversalAnimator optionalFeedbackAppearanceAnim;

        public bool optionalFeedbackEnabled { get; private set; } = false;

        public bool grayedOut { get; private set; } = false;

        private string id;
        private string displayName;
        private string description;
        private Sprite icon;

        public override void Init()
        {
            // Only assigned sub-components are added, and they are added before base.Init runs.
            if (uiName)
                AddChild(uiName);
            if (uiDescription)
                AddChild(uiDescription);
            if (uiIcon)
                AddChild(uiIcon);

            base.Init();
        }

        protected override void FullReset()
        {
            optionalFeedbackAppearanceAnim?.Reset();
            base.FullReset();
        }

        public void SetContent(UIComponentItem other)
        {
            // Passes the stored display name, not the GameObject name.
            SetContent(other.id, other.displayName, other.description, other.icon);
        }

        public void SetContentDesc(UIComponentItem other)
        {
            // Copies everything except the icon; the null icon hides uiIcon's Image.
            SetContent(other.id, other.displayName, other.description, null);
        }
        public void SetContentName(UIComponentItem other)
        {
            // Only the name is kept: the id and description become empty and the icon becomes
            // null.
            SetContent(other.displayName, null);
        }

        public void SetContent(string name, Sprite icon)
        {
            SetContent(name, string.Empty, icon);
        }

        public void SetContent(string name, string description, Sprite icon)
        {
            SetContent(string.Empty, name, description, icon);
        }

        public void SetContent(string id, string name, string description, Sprite icon)
        {
            this.id = id;
            this.displayName = name;
            this.description = description;
            this.icon = icon;

            // The fields are stored even when no sub-component is assigned, so GetId and
            // GetContent still return them.
            uiName?.SetContent(displayName);
            uiDescription?.SetContent(description);
            uiIcon?.SetContent(icon);
        }

        public string GetId()
        {
            return id;
        }

        public (string name, string description, Sprite icon) GetContent()
        {
            // Returns the stored values, not text read back from the UI.
            return (displayName, description, icon);
        }
        public void SetOptionalFeedbackActive(bool value)
        {
            optionalFeedbackEnabled = value;

            if (value)
                optionalFeedbackAppearanceAnim?.Play();
            else
                optionalFeedbackAppearanceAnim?.Rewind();
        }

        public void SetGray(bool value)
        {
            grayedOut = value;
            // Requires uiIcon and its Image to be assigned; gray means the white icon drawn at 30%
            // opacity, not a change of hue.
            if (value == false)
                uiIcon.image.color = new Color(1f, 1f, 1f, 1f);
            else
                uiIcon.image.color = new Color(1f, 1f, 1f, 0.3f);
        }

    }
}

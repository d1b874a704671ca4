/*
 * Adds each part from the serialized array as a child, in array order, once base initialization
 * has run.
 */
using DalteLix.Singleton;
using UnityEngine;


namespace DalteLix.UIComponent
{
    public class UIComponentMultipart : UIComponentComposite
    {
        [Header("Components")]
        [SerializeField]
        private UIComponent[] parts;
        public override void Init()
        {
            base.Init();

            foreach (var c in parts)
                AddChild(c);
        }
    }
}

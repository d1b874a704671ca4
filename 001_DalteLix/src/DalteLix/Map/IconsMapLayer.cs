/*
 * Reveals an area by activating the child that Transform.Find locates under that name; an unknown
 * name only logs a warning.
 */
using DalteLix.Map;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Map
{
    using Debug = UnityEngine.Debug;

    public class IconsMapLayer : MapLayer
    {
        public override void OnMapOpening()
        {
            base.OnMapOpening();
            Debug.Log("layer.open.icons : "+this, this);
        }


        /// <summary>
        /// Sealed, so subclasses cannot change how areas are revealed.
        /// </summary>
        public sealed override void OnMapAreaReveal(string area)
        {
            Transform t = transform.Find(area);
            if (t == null)
            {
                Debug.LogWarning("can't locate area:" + area);
                return;
            }

            if (!t.gameObject.activeSelf)
                t.gameObject.SetActive(true);
        }
    }
}

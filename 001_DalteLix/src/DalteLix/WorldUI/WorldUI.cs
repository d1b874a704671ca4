/*
 * Singleton on a second camera that, each LateUpdate, places every registered transform where its
 * stored world point appears in Camera.main's viewport, as seen through this camera. Add
 * overwrites an existing entry, and Remove ignores unknown transforms.
 */
using UnityEngine;
using DalteLix.Singleton;
using System.Collections.Generic;

namespace DalteLix.WorldUI
{
    [RequireComponent(typeof(Camera))]
    public class WorldUI : SingletonMono<WorldUI>
    {
        private Camera camera;

        private Dictionary<Transform, Vector3> objects = new Dictionary<Transform, Vector3>();

        protected override void Awake()
        {
            base.Awake();
            camera = GetComponent<Camera>();
        }

        public void Add(Transform obj, Vector3 worldPos)
        {
            objects[obj] = worldPos;
        }

        public void Remove(Transform obj)
        {
            if (objects.ContainsKey(obj))
            {
                objects.Remove(obj);
            }
        }

        /// <summary>
        /// Runs after all Update calls, so camera moves made in Update are already applied.
        /// </summary>
        private void LateUpdate()
        {
            foreach (var item in objects)
            {
                UpdatePositionOf(item.Key, item.Value);
            }
        }

        private void UpdatePositionOf(Transform obj, Vector3 worldPos)
        {
            obj.position = camera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(worldPos));
        }
    }

}

/*
 * Base class for map layers. Map calls Init with the shared map, world-to-map matrix and size,
 * then forwards opening, closing and area-reveal notifications; only OnMapAreaReveal must be
 * implemented.
 */
using UnityEngine;
using DalteLix.Factory;
using UnityEngine.Serialization;

namespace DalteLix.Map
{
    public abstract class MapLayer : MonoBehaviour
    {

        /// <summary>
        /// The private setters leave Init as the only writer, so layers that were never initialized
        /// keep default values.
        /// </summary>
        protected Map map { get; private set; }
        protected Matrix4x4 worldToMapMatrix { get; private set; }
        protected Vector2 mapSize { get; private set; }


        public virtual void Init(Map map, Matrix4x4 worldToMapMatrix, Vector2 mapSize)
        {
            this.map = map;
            this.worldToMapMatrix = worldToMapMatrix;
            this.mapSize = mapSize;
        }

        public virtual void OnMapOpening() { }
        public virtual void OnMapClosure() { }
        public abstract void OnMapAreaReveal(string area);
        protected void DeactivateAllChildrenOf(Transform parent)
        {
            foreach (Transform child in parent)
            {
                child.gameObject.SetActive(false);
            }
        }


        protected virtual void OnValidate()
        {

        }


        public virtual string stringify()
        {
            // Subclasses extend this debug text, as BaseMapLayer does.
            return GetType() + " size:" + mapSize.x + "x" + mapSize.y;
        }
    }

}

/*
 * Central map component. On Awake it registers itself as the static instance, rebuilds the
 * world-to-map matrix from four serialized columns and initializes each active layer with it. Open
 * and Close toggle the map's GameObject, notify every layer and then raise the opening or closure
 * event. Reveal requests reach layers whose GameObject names end with the name of a Layer enum
 * member.
 */
using System;
using System.Diagnostics;
using DalteLix.Debug;
using UnityEngine;

namespace DalteLix.Map
{
    using Debug = UnityEngine.Debug;

    public class Map : MonoBehaviour
    {
        public static Map instance;
        public event Action opening;
        public event Action closure;


        [Header("Auto Generated Data")]
        [ReadOnly]
        public Vector2 mapSize;
        [ReadOnly]
        public Vector4 worldToMapMatrixColumn1;
        [ReadOnly]
        public Vector4 worldToMapMatrixColumn2;
        [ReadOnly]
        public Vector4 worldToMapMatrixColumn3;
        [ReadOnly]
        public Vector4 worldToMapMatrixColumn4;
        Matrix4x4 worldToMapMatrix;

        
        [SerializeField]
        MapLayer[] layers = default;

        enum Layer
        {
            geometry,
            landmarks,
            cartographer,
            observator,
            biomes
        }

        private void Awake()
        {
            // The Awake of any later Map overwrites this; sanityCheck reports when more than one
            // Map is found.
            instance = this;

            // Matrix4x4's constructor takes columns, so the four vectors must be stored in column
            // order.
            worldToMapMatrix = new Matrix4x4(worldToMapMatrixColumn1, worldToMapMatrixColumn2, worldToMapMatrixColumn3, worldToMapMatrixColumn4);

            if (layers == null)
            {
                Debug.LogError("no layers[] : null", this);
                return;
            }
            
            if (layers.Length == 0)
            {
                Debug.LogError("no layers[] : empty", this);
                return;
            }
            foreach (MapLayer layer in layers)
            {
                if (layer == null)
                {
                    Debug.LogError("null layer ?", this);
                    continue;
                }

                // Inactive layers are skipped here, so their map, matrix and size keep default
                // values, yet Open and Close still notify them.
                if (!layer.gameObject.activeSelf) continue;
                layer.Init(this, worldToMapMatrix, mapSize);
            }
        }

        public T GetLayerOfType<T>() where T : MapLayer
        {
            if (layers == null) return default;
            // Returns the first layer assignable to T, or null when none matches.
            return Array.Find(layers, layer => layer is T) as T;
        }

        void sanityCheck()
        {
            // Without an inactive-objects flag, this search only finds Maps on active GameObjects.
            Map[] found = FindObjectsByType<Map>(FindObjectsSortMode.None);
            if (found.Length > 1)
            {
                Debug.LogError("multiple map instance ??");
                foreach (Map nextMap in found)
                {
                    Debug.Log("/!" + nextMap, nextMap);
                }
            }

            if (layers.Length == 0)
            {
                Debug.LogError("no layers ?");
            }
        }
      

        [Conditional("UNITY_EDITOR")]
        public static void log(string msg)
        {
            if (!(Application.isPlaying || Application.isEditor)) return;
            if (!Terbosity.IsToggled(TerbositySection.map))
                return;

            Debug.Log("[MAP] " + msg);
        }

        public void Open()
        {
            if (IsOpened())
            {
                return;
            }

            // If the GameObject has never been active, activating it runs Awake now, so layers are
            // initialized before OnMapOpening is called.
            gameObject.SetActive(true);
            
            // Notify layers that the map is opening
            foreach (var layer in layers)
            {
                layer.OnMapOpening();
            }
        
            opening?.Invoke();
        }
        
        public void Close()
        {
            if (!IsOpened())
            {
                return;
            }
            
            // Notify layers that the map is closing
            foreach (var layer in layers)
            {
                layer.OnMapClosure();
            }
        
            closure?.Invoke();
            // Deactivation comes last so that layers and closure handlers run while the map is
            // still active.
            gameObject.SetActive(false);
        }

        public bool IsOpened()
        {
            return gameObject.activeSelf;
        }

        void RevealInLayer(Layer layer, string area)
        {
            RevealInLayer(layer.ToString(), area);
        }

        void RevealInLayer(string lyrName, string area)
        {
            foreach (MapLayer lyr in layers)
            {
                // The suffix match is case-sensitive: a layer named Map_geometry receives geometry
                // reveals, and several layers can match one name.
                if (lyr.name.EndsWith(lyrName))
                {
                    lyr.OnMapAreaReveal(area);
                }
            }
        }

        public void RevealCartoWalkable(string area)
        {
            RevealInLayer(Layer.geometry, area);
        }

        public void RevealObsHints(string area)
        {
            RevealInLayer(Layer.observator, area);
        }

        public void RevealBiome(string eBiome)
        {
            RevealInLayer(Layer.biomes, eBiome);
        }

        public void TicoutReveal(string area)
        {
            // Sends the area to every layer regardless of its name.
            foreach (MapLayer lyr in layers)
            {
                lyr.OnMapAreaReveal(area);
            }
        }
    }
}

/*
 * Map layer that owns the fog-of-war reveal texture and maps world positions onto its pixels. Init
 * combines the map's world-to-map matrix with a scale and offset into a 2048-pixel texture space,
 * and RevealAt uses that matrix to dispel an ellipse in the FogTexture. Pixel writes stay on the
 * CPU until FogTexture.ApplyModifications runs, which happens when the map opens or a texture is
 * loaded. Saved progress travels as PNG bytes through GetSerializedFogTexture and LoadFogTexture,
 * and loading also rebinds the texture on each configured material.
 */
using System;
using System.IO;
using DalteLix.Map;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Map
{
    using Debug = UnityEngine.Debug;

    public abstract class BaseMapLayer : MapLayer
    {
        [SerializeField, Tooltip("not revealed by carto, but revealed by fog texture")]
        Material fogMaterial;
        [SerializeField]
        string fogProperty;
        [SerializeField]
        MeshRenderer meshRender;
        [SerializeField]
        RawImage rawImage;

        Matrix4x4 worldToTextureMatrix;
        [SerializeField]
        private FogTexture fog;
        public FogTexture Fog => fog;
        public const int TEX_SIZE = 2048;

        private const string tex_visited = "_VisitedMap";

        [SerializeField]
        MeshRenderer debugQuad;
        
        // --------------

        public override void Init(Map map, Matrix4x4 worldToMapMatrix, Vector2 mapSize)
        {
            base.Init(map, worldToMapMatrix, mapSize);
            // Init must run before RevealAt, otherwise worldToTextureMatrix still holds its
            // default value.
            worldToTextureMatrix = ComputeWorldToTextureTransformation(worldToMapMatrix, mapSize);
        }

        public void Fill()
        {
            // Writes white pixels on the CPU only; they become visible after the next
            // ApplyModifications.
            Fog.Fill();
        }

        public void LoadFogTexture(byte[] savedData)
        {
            Fog.Replace(savedData);
            applyTextureToContext();
        }

        public byte[] GetSerializedFogTexture()
        {
            Debug.Log($"serial.tex ({Fog.TexReveal.width}x{Fog.TexReveal.height})", this);
            return Fog.SerialToPng();
        }


        void applyTextureToContext()
        {
            // This is the fog's own texture, not a duplicate, so materials bound here show later
            // pixel changes once they are applied, without being rebound.
            Texture2D textureCopy = fog.TexReveal;
            fogMaterial.SetTexture(fogProperty, textureCopy);
            if (meshRender != null)
            {
                // Renderer.material gives this renderer its own material instance and leaves the
                // shared asset untouched.
                meshRender.material.SetTexture(tex_visited, textureCopy);
            }
            if(rawImage != null)
                rawImage.material.SetTexture(tex_visited, textureCopy);
            if(debugQuad != null)
                debugQuad.material.SetTexture("_MainTex", textureCopy);
        }

        Matrix4x4 ComputeWorldToTextureTransformation(Matrix4x4 worldToMapMatrix, Vector2 mapSize)
        {
            // Translates by (1024, 1024) and scales by TEX_SIZE / mapSize, so map point (0,0)
            // lands at the texture center. With mapSize (512,512), one map unit is 4 pixels and
            // map point (-256,-256) becomes pixel (0,0). Both mapSize components must be non-zero.
            return Matrix4x4.TRS(Vector2.one * TEX_SIZE * 0.5f, Quaternion.identity, new Vector3(TEX_SIZE / mapSize.x, TEX_SIZE / mapSize.y, 1)) * worldToMapMatrix;
        }

        public override void OnMapOpening()
        {
            base.OnMapOpening();
            //item can be discovered in background, but won't be updated until a previews case ...
            Fog.ApplyModifications();
        }

        public void RevealAt(Vector2 worldPosition, float radius)
        {
            Vector2 center = worldToTextureMatrix.MultiplyPoint3x4(worldPosition);
            // lossyScale is the combined per-axis scale, which turns a world radius into pixel
            // semi-axes. At 4 pixels per unit, radius 2.5 gives axes (10,10). The int casts
            // truncate toward zero.
            Vector2 axis = new(worldToTextureMatrix.lossyScale.x * radius, worldToTextureMatrix.lossyScale.y * radius);
            Fog.DispelFogAt(((int)center.x, (int)center.y), ((int)axis.x, (int)axis.y));
        }

        [ContextMenu("apply default shader")]
        public MeshRenderer[] applyDefaultShader()
        {
            // Walks exactly two levels below this transform and expects every grandchild to have a
            // MeshRenderer.
            System.Collections.Generic.List<MeshRenderer> meshRenderers = new();
            foreach (Transform child in transform)
            {
                foreach (Transform nextLayer in child)
                {
                    MeshRenderer m = nextLayer.GetComponent<MeshRenderer>();
                    m.sharedMaterial = fogMaterial;
                    meshRenderers.Add(m);
                }
            }
            return meshRenderers.ToArray();
        }

        public override string stringify()
        {
            string s = base.stringify();
            foreach (Transform child in transform)
            {
                s += $"\n > {child.name} x{child.childCount}";
                foreach (Transform nextLayer in child)
                {
                    MeshRenderer m = nextLayer.GetComponent<MeshRenderer>();
                    s += $"\n >> {nextLayer.name}";
                    if (m == null)
                    {
                        s += ":no mesh renderer";
                        continue;
                    }

                    s += ":" + m.name;
                    MeshFilter mf = m.GetComponent<MeshFilter>();
                    if (mf.mesh == null)
                    {
                        s += "\n\tno mesh";
                    }
                    else
                    {
                        s += "\n\tmesh name : " + mf.mesh.name;
                        s += "\n\tvertex count : " + mf.mesh.vertexCount;
                    }

                }
            }
            return s;
        }
        
        public void debugSaveTextureToDisk()
        {
            byte[] data = GetSerializedFogTexture();
            // The dumps folder under Application.dataPath must already exist, or
            // File.WriteAllBytes throws.
            string path = Path.Combine(Application.dataPath, "dumps", "fog.png");
            File.WriteAllBytes(path, data);
            Debug.LogWarning("dump.map x" + data.Length + " @ " + path);
        }

    }
}

using UnityEngine;

/// <summary>
/// A renderer and the material copies applied to it (null until RendersWrapper.swapMaterial).
/// </summary>
[System.Serializable]
public class RenderMaterials
{
    public Renderer render;
    public Material[] materials;
}

using Cinemachine;
using System;
using System.Collections.Generic;
using UnityEngine;
using static fwp.verbosity.verbz;


/// <summary>
/// container de donnée pour config le shader tint a base de gradient
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Presets/+ gradient", order = 1)]
public class DataGradient : ScriptableObject
{
    #region _const_
    //--------------------------------------------------

    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintTintZ = "_StrongTintTintZ";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintTintY = "_StrongTintTintY";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintFadeZ = "_StrongTintFadeZ";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintFadeY = "_StrongTintFadeY";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintZScale = "_StrongTintZScale";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintYScale = "_StrongTintYScale";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>  
    public const string _StrongTintZOffset = "_StrongTintZOffset";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintYOffset = "_StrongTintYOffset";

    #endregion _const_
    //--------------------------------------------------
    //--------------------------------------------------

    public Gradient gradient;       // gradient color
    public float offset;            // relatif a la position de l'objet

    [SerializeField]
    public Texture2D tintMap;

    public Material tintMatOpaque;
    public Material tintMatAlpha;

    [Header("debug")]
    string localPath;
    string path;

    /// <summary>
    /// si le name de l'asset se termine par Y (ex: myRampY) alors c'est Y
    /// </summary>
    /// <returns></returns>
    public bool isY()
    {
        // The axis is decided only by the asset name. Renaming the asset switches the shader
        // properties it writes.
        return name.EndsWith("Y");
    }

    /// <summary>
    /// bournoufle un peu les shader material avec le tintmap et les params
    /// </summary>
    void applyParams()
    {
        apply(tintMatAlpha);
        apply(tintMatOpaque);
    }

    /// <summary>
    /// bournoufle sur le shader material en paramètre le tintmap et les params
    /// </summary>
    /// <param name="mat"></param>
    void apply(Material mat)
    {
        // Either material may be left unassigned, and it is then skipped.
        if (mat == null) return;
        bool isY = this.isY();

        // set map on Y or on Z
        if (isY)
        {
            mat.SetTexture(_StrongTintTintY, tintMap);
        }
        else
        {
            mat.SetTexture(_StrongTintTintZ, tintMap);
        }

        // set opacity
        if (isY)
        {
            mat.SetFloat(_StrongTintFadeY, opacity);
        }
        else
        {
            mat.SetFloat(_StrongTintFadeZ, opacity);
        }

        // set range
        if (isY)
        {
            mat.SetFloat(_StrongTintYScale, range);
        }
        else
        {
            mat.SetFloat(_StrongTintZScale, range);
        }

        // set offset
        if (isY)
        {
            mat.SetFloat(_StrongTintYOffset, offset);
        }
        else
        {
            mat.SetFloat(_StrongTintZOffset, offset);
        }

    }

    /// <summary>
    /// range 
    /// </summary>
    public float range = 10;

    /// <summary>
    /// opacity
    /// </summary>
    [Range(0f, 1f)]
    public float opacity = 0.9f;

}

/// <summary>
/// encapsuleur de renders (avec le materiel) 
/// </summary>
[Serializable]
public class RendersWrapper
{
    /// <summary>
    /// collection de material render
    /// </summary>
    public List<RenderMaterials> renders;

    /// <summary>
    /// récupère tout les renders dans les enfants
    /// </summary>
    /// <param name="origin">racine des objets avec les renders</param>
    public void fetch(Transform origin)
    {
        // GetComponentsInChildren without arguments skips inactive children, and it includes the
        // root.
        Renderer[] feetches = origin.GetComponentsInChildren<Renderer>();
        // Clears before adding, so repeated fetches do not duplicate entries.
        renders.Clear();
        foreach (Renderer r in feetches)
        {
            RenderMaterials toStore = new RenderMaterials();
            toStore.render = r;
            // Entries start with no materials. applyTint skips these while playing.
            toStore.materials = null;
            renders.Add(toStore);
        }
    }

    /// <summary>
    /// cree une copie de materieux pour chaque renders
    /// </summary>
    public void swapMaterial()
    {
        // Only in play mode, so editing in the editor never creates runtime material copies.
        if (!Application.isPlaying) return;
        if (renders.Count <= 0) return;
        for (int i = 0; i < this.renders.Count; i++)
        {
            var r = renders[i];
            Material[] origins = (r.materials == null || r.materials.Length == 0) ? r.render.sharedMaterials : r.materials;
            List<Material> mats = new();
            foreach (Material m in origins)
            {
                // A new Material per render keeps tint changes off the shared asset and off other
                // objects.
                mats.Add(new Material(m));
            }
            r.materials = mats.ToArray();
            r.render.sharedMaterials = r.materials;
            // Written back so the list holds the copies even if RenderMaterials is a value type.
            renders[i] = r;
        }
    }

    /// <summary>
    /// application du tint
    /// </summary>
    /// <param name="tint">container des gradient</param>
    public void applyTint(TintGradiant tint)
    {
        // si pas en play
        if (!Application.isPlaying)
        {
            // In edit mode the shared materials are changed directly, which affects every object
            // using those assets.
            var list = gatherSharedUniqs();
            foreach(var mat in list)
            {
                apply(mat, tint);
            }
            return;
        }
        foreach (RenderMaterials r in renders)
        {
            if (r.materials == null) continue;
            foreach (Material m in r.materials)
            {
                apply(m, tint);
            }
        }
    }



    /// <summary>
    /// liste de materials unique des renders
    /// </summary>
    /// <returns></returns>
    Material[] gatherSharedUniqs()
    {
        List<Material> l = new();
        foreach(var r in renders)
        {
            var mats = r.render.sharedMaterials;
            foreach (var mat in mats)
            {
                // Each shared material is set only once, even when several renderers use it.
                if (l.Contains(mat)) continue;
                l.Add(mat);
            }
        }
        return l.ToArray();
    }

    /// <summary>
    /// application d'un material
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="tint"></param>
    void apply(Material mat, TintGradiant tint)
    {
        // Both gradientZ and gradientY must be set. isValid checks this but is not called here.
        mat.SetTexture("_StrongTintTintZ", tint.gradientZ.tintMap);
        mat.SetTexture("_StrongTintTintY", tint.gradientY.tintMap);
        mat.SetFloat("_StrongTintFadeZ", tint.gradientZ.opacity);
        mat.SetFloat("_StrongTintFadeY", tint.gradientY.opacity);
        mat.SetFloat("_StrongTintZScale", tint.gradientZ.range);
        mat.SetFloat("_StrongTintYScale", tint.gradientY.range);
        mat.SetFloat("_StrongTintZOffset", tint.gradientZ.offset);
        mat.SetFloat("_StrongTintYOffset", tint.gradientY.offset);
    }
}

/// <summary>
/// script gerant les gradient de teinte en develop et gameplay
/// </summary>
public class SetTintFromYZ : TiniesAtom
{
    [Header("tweak")]
    public TintGradiant tint;
    public RendersWrapper renders;

    protected override void build()
    {
        base.build();
        // A disabled component leaves the materials untouched.
        if(!enabled) return;
        // Copy before tinting, so the tint lands on the per-render copies and not on the shared
        // assets.
        renders.swapMaterial();
        renders.applyTint(tint);
    }

    [ContextMenu("refresh renders")]
    void cmRefresh()
    {
        renders?.fetch(transform);
    }
}

/// <summary>
/// idem que le setTintFromYZ sauf que c'est le Z
/// et en copie du shader tiers qui à pas la feature Z
/// </summary>
[ExecuteInEditMode]
public class SetTintFromZ : MonoBehaviour
{
    public Color tint = Color.green;

    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    public float offset;

    public float range = 10;

    private void OnValidate()
    {
        if (curve == null) return;

        Renderer[] renderes = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderes)
        {
            // Normalised depth. Example: offset 0, z 5 and range 10 give 0.5, then the curve
            // remaps it. Values outside 0..1 are clamped.
            float opacity = Mathf.Clamp01(((offset + r.transform.position.z)) / range);
            opacity = curve.Evaluate(opacity);

            Material[] mats = r.sharedMaterials;
            foreach (Material mat in mats)
            {
                if (mat == null) continue;

                // Only materials using this exact shader name are tinted. Any others are left
                // alone.
                if (mat.shader.name != "Sprite Shaders Ultimate/Uber/Standard Uber")
                {
                    continue;
                }
                mat.SetColor("_StrongTintTint", tint);
                mat.SetFloat("_StrongTintFade", opacity);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Vector3 s = this.transform.position + (-Vector3.forward) * offset;
        // Ten segments cover the range.
        var inc = Vector3.forward * range / 10;

        for (float i = 0; i < 10; i++)
        {
            // Divides by 9, so the first segment samples 0 and the tenth samples 1.
            Gizmos.color = Color.Lerp(Color.white, tint, curve.Evaluate(i / (10f - 1)));
            Gizmos.DrawLine(s, s + inc);
            s += inc;
        }

    }
}

/// <summary>
/// Container de configuration des gradient (Z et Y)
/// </summary>
[Serializable]
public class TintGradiant
{
    [Tooltip("la data pour générer la texture")]
    public DataGradient gradientZ;
    /// <summary>
    /// la data pour générer la texture
    /// </summary>
    public DataGradient gradientY;


    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintTintZ = "_StrongTintTintZ";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintTintY = "_StrongTintTintY";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintFadeZ = "_StrongTintFadeZ";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintFadeY = "_StrongTintFadeY";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintZScale = "_StrongTintZScale";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintYScale = "_StrongTintYScale";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>  
    public const string _StrongTintZOffset = "_StrongTintZOffset";
    /// <summary>
    /// propertie de shader à toucher
    /// </summary>
    public const string _StrongTintYOffset = "_StrongTintYOffset";

    /// <summary>
    /// check si les data pour générer les gradient sont valide
    /// </summary>
    /// <returns>yes dad</returns>
    public bool isValid()
    {
        // Both gradients are required for drawGiz.
        return gradientY != null && gradientZ != null;
    }

    /// <summary>
    /// affiche le cacul du gradient en draw lines
    /// </summary>
    /// <param name="origin">l'objet pour juger la position du gradient</param>
    public void drawGiz(Transform origin)
    {
        if (!isValid()) return;

        // Starts offset units back along -forward, the same way the shader offset is applied.
        Vector3 s = origin.position + (-Vector3.forward) * gradientZ.offset;
        var inc = Vector3.forward * gradientZ.range / 10;

        for (float i = 0; i < 10; i++)
        {
            Gizmos.color = gradientZ.gradient.Evaluate(i / (10f - 1));
            Gizmos.DrawLine(s, s + inc);
            s += inc;
        }

        // Same layout on the vertical axis, using the Y gradient.
        s = origin.position + (-Vector3.up) * gradientY.offset;
        inc = Vector3.up * gradientY.range / 10;

        for (float i = 0; i < 10; i++)
        {
            Gizmos.color = gradientY.gradient.Evaluate(i / (10f - 1));
            Gizmos.DrawLine(s, s + inc);
            s += inc;
        }
    }
}

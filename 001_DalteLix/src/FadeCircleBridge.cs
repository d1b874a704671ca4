/*
 * Feeds a circle-mask shader on a UI Image: when the animated progress value changes, Update
 * writes a radius into _Radius, and the follow methods write the circle centre into
 * _CenterPosition. The centre comes from a followed Transform or world point projected through
 * Camera.main, or from a screen point; it is shifted so the screen middle is the origin and scaled
 * to ownerRect's size. In play mode the Image gets its own material copy, and on destroy the
 * centre is reset to zero. Two static helpers convert positions to canvas space for callers.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeCircleBridge : MonoBehaviour
{
    private const string LABEL_CENTER_POSITION = "_CenterPosition";
    private const string LABEL_RADIUS = "_Radius";
    [Header("params")]
    public float maxRadius = 2000;
    [Tooltip("this is animated by animator")]
    [Range(0, 1)]
    public float progress = 0;
    /// <summary>
    /// Starts at -1, outside progress's 0–1 range, so the first Update always pushes the shader.
    /// </summary>
    float _progress = -1;
    Transform followTarget;
    Vector3 wldPosition;

    [Header("refs")]
    public RectTransform ownerRect;
    public Canvas ownerCanvas;
    public Image img;
    Material _fadeMaterial;

    void Awake()
    {
        fetchMaterial();

        // Forces full alpha; what shows is left to the shader radius.
        var imgCol = img.color;
        imgCol.a = 1;
        img.color = imgCol;
    }

    void OnValidate()
    {
        if (Application.isPlaying)
        {
            return;
        }

        fetchRefs();
        updateShaderRadius();
    }

    void OnDestroy()
    {
        resetMaterialParams();
    }

    void fetchRefs()
    {
        if (ownerCanvas == null)
        {
            ownerCanvas = GetComponentInParent<Canvas>();
        }

        if (ownerRect == null)
        {
            ownerRect = ownerCanvas.GetComponent<RectTransform>();
        }

        if (img == null)
        {
            img = GetComponent<Image>();
        }
    }

    void fetchMaterial(bool clear = false)
    {
        if (clear)
        {
            _fadeMaterial = null;
        }

        if (_fadeMaterial == null)
        {
            if (!Application.isPlaying)
            {
                // Outside play mode the Image's own material is edited directly.
                _fadeMaterial = img.material;
            }
            else
            {
                Material mat = null;
                // A copy keeps runtime writes out of the shared material asset.
                mat = new Material(img.material);
                _fadeMaterial = mat;
                img.material = mat;
            }
        }
    }

    void Update()
    {
        // clear disables the component, which stops these pushes until a follow method re-enables
        // it.
        if (_progress != progress)
        {
            _progress = progress;
            updateShader();
        }
    }

    public void updateShader()
    {
        updateShaderPosition();
        updateShaderRadius();
    }

    public void clear()
    {
        wldPosition = Vector3.zero;
        followTarget = null;
        enabled = false;
    }

    public void followWorldPosition(Vector3 positionWorld)
    {
        followTarget = null;
        wldPosition = positionWorld;
        updateShaderPosition();

        enabled = true;
    }

    public void follow(Transform target)
    {
        followTarget = target;
        updateShaderPosition();
        updateShaderRadius();

        enabled = true;
    }

    public void followScreenPosition(Vector2 screenPosition)
    {
        followTarget = null;
        updateShaderPosition(screenPosition);

        enabled = true;
    }

    void updateShaderPosition()
    {
        if (Camera.main == null)
        {
            return;
        }

        if (followTarget != null)
        {
            // A followed Transform is re-read on each call, so the circle tracks it as it moves.
            wldPosition = followTarget.position;
        }

        var pos = Camera.main.WorldToScreenPoint(wldPosition);
        updateShaderPosition(pos);
    }

    void updateShaderPosition(Vector2 screenPosition)
    {
        Vector2 screenSize = Vector2.zero;
        screenSize.x = Screen.width;
        screenSize.y = Screen.height;

        // Example: screen 1920×1080, ownerRect 3840×2160; point (1920,1080) shifts to (960,540),
        // then doubles to (1920,1080). The screen centre maps to (0,0).
        Vector2 pos = screenPosition;
        pos.x -= screenSize.x * 0.5f;
        pos.y -= screenSize.y * 0.5f;
        pos.x *= ownerRect.sizeDelta.x / screenSize.x;
        pos.y *= ownerRect.sizeDelta.y / screenSize.y;

        _fadeMaterial.SetVector(LABEL_CENTER_POSITION, pos);
    }

    void updateShaderRadius()
    {
        fetchMaterial();
        _fadeMaterial.SetFloat(LABEL_RADIUS, solveRadius());
    }

    float solveRadius()
    {
        // Mathf.Lerp clamps progress to 0–1; with maxRadius 2000, progress 0.25 gives radius 500.
        return Mathf.Lerp(0, maxRadius, progress);
    }

    public bool isRevealed()
    {
        return progress >= 1;
    }

    void resetMaterialParams()
    {
        if (_fadeMaterial == null)
        {
            return;
        }

        // Materials without the centre property are left untouched.
        if (!_fadeMaterial.HasProperty(LABEL_CENTER_POSITION))
        {
            return;
        }

        var pos = _fadeMaterial.GetVector(LABEL_CENTER_POSITION).sqrMagnitude;
        if (pos != 0)
        {
            _fadeMaterial.SetVector(LABEL_CENTER_POSITION, Vector3.zero);
        }
    }

    /// <summary>
    /// Divides the point's canvas-local position by the canvas size times its local scale; local
    /// (100,50), size (1000,500), scale 1 gives (0.1,0.1).
    /// </summary>
    public static Vector2 solveScreenSpacePosition(
        Canvas canvas,
        Vector3 worldPositionInCanvas)
    {
        RectTransform rectTransform = canvas.GetComponent<RectTransform>();
        var size = rectTransform.sizeDelta;
        size *= rectTransform.localScale;

        Vector2 localPosition = rectTransform.InverseTransformPoint(worldPositionInCanvas);
        Vector2 uvPoint = Vector2.zero;
        uvPoint.x = localPosition.x / size.x;
        uvPoint.y = localPosition.y / size.y;
        return uvPoint;
    }

    public static Vector2 solveWorldToCanvas(
        Canvas canvas,
        Vector3 world_position,
        Camera camera = null,
        bool verbose = false
    )
    {
        if (camera == null)
        {
            // Falls back to the main camera when none is passed.
            camera = Camera.main;
        }

        Vector2 localPosition = Vector2.zero;
        Vector3 screenPosition = camera.WorldToScreenPoint(world_position);
        var canvasRect = canvas.GetComponent<RectTransform>();
        if (verbose)
        {
            Debug.Log("   L camera            : " + camera.name, camera.transform);
            Debug.Log("   L camera position   : " + camera.transform.position, camera.transform);
            Debug.Log("   L position input    : " + world_position);
            Debug.Log("   L position w2screen : " + screenPosition);
            Debug.Log("   L canvas size       : " + canvasRect.sizeDelta);
        }

        Vector2 canvasSize = canvasRect.sizeDelta;
        canvasSize *= canvasRect.localScale;

        // Subtracts half the scaled canvas size; screen (960,540) on a 1920×1080 canvas at scale 1
        // gives (0,0).
        localPosition.x = (screenPosition.x) - (canvasSize.x * 0.5f);
        localPosition.y = (screenPosition.y) - (canvasSize.y * 0.5f);

        return localPosition;
    }

    [ContextMenu("simulate : fade on itself")]
    void cmSimWorld()
    {
        fetchRefs();
        progress = 0.1f;
        follow(transform);
    }
}

/*
 * Draws a rope as a sine arc in a LineRenderer whose amplitude swings between minAmplitude and
 * maxAmplitude. A per-frame coroutine started by InitializeRope rebuilds the points, switches the
 * sorting layer as the rope passes front or back, and raises onShouldJump once per swing when the
 * rope is low. SmoothStop eases the amplitude down to minAmplitude, and ToggleAnimation resumes or
 * pauses the swing.
 */
using UnityEngine;
using System.Collections;

public class SineWaveRope : MonoBehaviour
{
    [Header("Rope Settings")]
    [SerializeField] private float ropeLength = 10.0f;
    [SerializeField] private int resolution = 20;
    [SerializeField] private float amplitude = 1.0f;
    [SerializeField] private float frequency = 1.0f;

    [Header("Animation")]
    [SerializeField, ReadOnly] private bool animateAmplitude = true;
    [SerializeField] private float minAmplitude = -1.5f;
    [SerializeField] private float maxAmplitude = 1.5f;
    [SerializeField] private float currentSpeed = 2f;
    [SerializeField] private Vector2 jumpTrigger = new Vector2(-0.9f, -1.1f);
    /// <summary>
    /// Both thresholds are overwritten in InitializeRope to sit 0.1 inside the amplitude limits,
    /// e.g. 1.4 and -1.4 for ±1.5.
    /// </summary>
    private float frontAmplitudeThreshold = 1.4f;
    private float backAmplitudeThreshold = -1.4f;

    private bool ropeInitialized;
    private LineRenderer lineRenderer;
    private Vector3[] points;
    public System.Action onShouldJump;
    [SerializeField, ReadOnly] private bool sentJumpAction;

    private int frontSortingLayerID = 489167591;
    private int backSortingLayerID = 71003931;


    private IEnumerator RopeUpdate()
    {
        while (ropeInitialized)
        {
            // Maps sin from [-1, 1] to [0, 1]. At speed 2 one full swing takes about 3.14 seconds
            // (2π / 2).
            if (animateAmplitude)
                amplitude = Mathf.Lerp(minAmplitude, maxAmplitude,
                    (Mathf.Sin(Time.time * currentSpeed) + 1) * 0.5f);

            GenerateRope();
            UpdateSortingOrder();
            UpdateJumpWindow();

            yield return null;
        }
    }

    public void InitializeRope()
    {
        lineRenderer = GetComponent<LineRenderer>();
        if (lineRenderer == null)
        {
            lineRenderer = gameObject.AddComponent<LineRenderer>();
        }

        lineRenderer.positionCount = resolution;
        lineRenderer.useWorldSpace = false;
        lineRenderer.startWidth = 0.1f;
        lineRenderer.endWidth = 0.1f;

        points = new Vector3[resolution];

        frontAmplitudeThreshold = maxAmplitude - 0.1f;
        backAmplitudeThreshold = minAmplitude + 0.1f; 
        
        GenerateRope();
        ropeInitialized = true;
        StartCoroutine(RopeUpdate());
    }

    private void GenerateRope()
    {
        for (var i = 0; i < resolution; i++)
        {
            var t = (float)i / (resolution - 1);
            var x = t * ropeLength - ropeLength * 0.5f;
            // x runs from -ropeLength/2 to +ropeLength/2. With frequency 1, y is a single arc that
            // is zero at both ends and reaches amplitude in the middle.
            var y = Mathf.Sin(t * Mathf.PI * frequency) * amplitude;
            points[i] = new Vector3(x, y, 0);
        }

        lineRenderer.SetPositions(points);
    }

    private void UpdateSortingOrder()
    {
        if (amplitude < backAmplitudeThreshold)
            lineRenderer.sortingLayerID = backSortingLayerID;
        else if (amplitude > frontAmplitudeThreshold)
        {
            lineRenderer.sortingLayerID = frontSortingLayerID;
            // Passing the front re-arms the jump signal, so it fires at most once per swing.
            sentJumpAction = false;
        }
    }

    private void UpdateJumpWindow()
    {
        if (sentJumpAction || onShouldJump == null) return;
        // Both conditions must hold, so with the default (-0.9, -1.1) the signal fires only once
        // amplitude drops below -1.1.
        if (amplitude < jumpTrigger.x && amplitude < jumpTrigger.y)
        {
            onShouldJump.Invoke();
            sentJumpAction = true;
        }
    }


    public void SmoothStop() => StartCoroutine(SmoothStopCoroutine());

    private IEnumerator SmoothStopCoroutine()
    {
        // Turning animation off keeps RopeUpdate from overwriting the eased amplitude.
        animateAmplitude = false;

        float startAmplitude = amplitude;
        float targetAmplitude = minAmplitude;
        float smoothTime = 1f;
        float elapsedTime = 0;

        while (elapsedTime < smoothTime)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / smoothTime;

            // Smoothstep easing is slow at both ends: t 0.5 gives 0.5, and t 0.25 gives 0.15625.
            float smoothT = t * t * (3 - 2 * t);

            amplitude = Mathf.Lerp(startAmplitude, targetAmplitude, smoothT);
            yield return null;
        }

        amplitude = targetAmplitude;
    }

    public void ToggleAnimation(bool enable) => animateAmplitude = enable;
}

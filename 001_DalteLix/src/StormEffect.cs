/*
 * Flashes the screen for lightning by driving post-exposure and saturation of the ColorAdjustments
 * override found in the main camera's child volume, following an animation curve. StartLightning
 * pushes progress just above zero. Update then advances it by speedProgress per second up to 1,
 * where it returns to 0. ResetValues runs at start, on disable, on destroy and in StopLightning.
 */
using UnityEngine;

public class StormEffect : MonoBehaviour
{
    UnityEngine.Rendering.Universal.ColorAdjustments colorAdjustments;
    private float progressLightning;

    public AnimationCurve curveProgress;
    public float speedProgress = 1.2f;

    void Start()
    {
        // The main camera must have a Volume on itself or a child, and the override may be absent,
        // so later uses check for null.
        UnityEngine.Rendering.Volume volume = Camera.main.GetComponentInChildren<UnityEngine.Rendering.Volume>();

        //get reference (only as get) to PostProcess volume profile 
        volume.profile.TryGet(out colorAdjustments);

        ResetValues();
    }

    private void OnDisable()
    {
        ResetValues();
    }

    private void OnDestroy()
    {
        ResetValues();
    }
    void Update()
    {
        ProcessLightning();
    }

    public void StartLightning()
    {
        // Progress above zero means a flash is running, so repeated calls do not restart it.
        if (progressLightning > 0) return;

        progressLightning += Time.deltaTime;
    }

    public void StopLightning()
    {
        progressLightning = 0;
        ResetValues();
    }

    private void ProcessLightning()
    {
        if (progressLightning <= 0) return;

        // At the default speed of 1.2 a flash lasts about 0.83 seconds.
        progressLightning = Mathf.Clamp01(progressLightning + (Time.deltaTime * speedProgress));

        float value = curveProgress.Evaluate(progressLightning);

        if (colorAdjustments != null)
        {
            // A curve value of 1 gives +2.5 exposure and -70 saturation.
            colorAdjustments.postExposure.value = Mathf.Lerp(0, 2.5f, value);
            colorAdjustments.saturation.value = Mathf.Lerp(0, -70f, value);
        }

        if (progressLightning >= 1)
        {
            // Ending the flash sets no values, so the adjustments keep the curve's value at 1
            // until the next flash or reset.
            progressLightning = 0;
        }
    }

    public void ResetValues()
    {
        if (colorAdjustments == null) return;
        colorAdjustments.postExposure.value = 0;
        colorAdjustments.saturation.value = 0;
    }
}

/*
 * Drives a happiness bar made of a 0..1 slider and a level label. SetupBar initializes it once;
 * later calls are ignored. UpdateHappinessUI runs a show, fill, optional level-up and hide
 * sequence. Requests arriving while a sequence runs are dropped, not queued.
 */
using System.Collections;
using DalteLix.Animotion;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalteLix;

public class HappinessBarUI : TiniesObject
{
    [SerializeField] ClipAnimotionController appearAnimotion;
    [SerializeField] ClipAnimotionController lvUpAnimotion;

    [SerializeField] TextMeshProUGUI happinessLevelTxt;
    [SerializeField] Slider happinessSlider;
    [SerializeField] Animator happinessAnimator;

    bool setupDone = false;
    /// <summary>
    /// True from the start of an update sequence until its end; any UpdateHappinessUI call in that
    /// window does nothing.
    /// </summary>
    bool updatingBar = false;
    

    #region Setup

    public void SetupBar(float percentage, int level)
    {
        if (setupDone)
        {
            return;
        }

        // With a maximum of 1, percentage is a fraction: 0.4 fills 40% of the bar.
        happinessSlider.maxValue = 1;
        happinessSlider.value = percentage;

        happinessLevelTxt.text = level.ToString();
        
        setupDone = true;
    }

    #endregion

    #region Animation
    /// <summary>
    /// Display or Hide the UI
    /// </summary>
    public void DisplayHappinessUI(bool show, float delay = 0)
    {
        StartCoroutine(DisplayHappinessUI_Routine(show, delay));
    }

    IEnumerator DisplayHappinessUI_Routine(bool show, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        if (show)
        {
            appearAnimotion.Play();
        }
        else
        {
            appearAnimotion.Rewind();
        }
    }

    /// <summary>
    /// Updates the Happiness UI with the new information
    /// </summary>
    public void UpdateHappinessUI(float amount, int level, bool levelUp = false, float delay = 0, float duration = 5.25f)
    {
        StartCoroutine(UpdateHappinessUI_Routine(amount, level, levelUp, delay, duration));
    }

    /// <summary>
    /// With the default duration of 5.25 s, the sequence waits the delay, shows, waits 2.625 s,
    /// fills over 0.75 s, and optionally plays a 0.5 s level-up. It then waits 2.625 s more and
    /// hides, about 6 s without a level-up.
    /// </summary>
    IEnumerator UpdateHappinessUI_Routine(float amount, int level, bool levelUp = false, float delay = 0, float duration = 5.25f)
    {
        if (updatingBar == false)
        {
            updatingBar = true;
            yield return new WaitForSeconds(delay);

            appearAnimotion.Play();

            yield return new WaitForSeconds(duration / 2);

            yield return StartCoroutine(AnimateSliderFill(amount, 0.75f));

            if (levelUp)
            {
                lvUpAnimotion.Play();
                happinessAnimator.SetTrigger("LevelUp");

                yield return new WaitForSeconds(0.5f);

                lvUpAnimotion.Rewind();

                // The label shows level + 1, so callers pass the level before the gain: 3 becomes
                // "4". The slider restarts empty after reaching amount.
                happinessLevelTxt.text = (level + 1).ToString();
                happinessSlider.value = 0;
            }

            yield return new WaitForSeconds(duration / 2);

            appearAnimotion.Rewind();

            updatingBar = false;
        }
    }

    /// <summary>
    /// Linear interpolation from the current value: going from 0.2 to 0.8 over 0.75 s gives 0.5 at
    /// 0.375 s. With a duration of 0 or less, the loop is skipped and the value jumps to the
    /// target.
    /// </summary>
    IEnumerator AnimateSliderFill(float targetValue, float duration)
    {
        float startValue = happinessSlider.value;
        float elapsed = 0f;

        // The de/increasing speed is constant
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            // t can exceed 1 on the last frame; Mathf.Lerp clamps it, so the value never
            // overshoots.
            happinessSlider.value = Mathf.Lerp(startValue, targetValue, t);
            yield return null;
        }

        happinessSlider.value = targetValue; // Ensure it ends exactly at the target
    }

    #endregion
}

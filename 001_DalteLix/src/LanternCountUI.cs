/*
 * Shows a lantern count as "curr/goal" using two animations: the main panel and a "ready"
 * indicator that appears once the count reaches the goal. The lanternReady flag blocks
 * DisplayLanternUI while the indicator is up. OnLanternLaunched clears the flag by hiding the
 * indicator, then hides the panel.
 */
using System.Collections;
using DalteLix.Animotion;
using TMPro;
using UnityEngine;
using DalteLix;

public class LanternCountUI : TiniesObject
{
    [SerializeField] ClipAnimotionController appearAnimotion;
    [SerializeField] ClipAnimotionController lanternReadyAppearAnimotion;

    [SerializeField] TextMeshProUGUI countTmp;
    [SerializeField] DataLanternUnlocks lanternUnlocks;

    /// <summary>
    /// Set at the end of the ready sequence, cleared by HideLanternReadyUI.
    /// </summary>
    bool lanternReady = false;

    /// <summary>
    /// Kept so a launch can cancel a ready sequence still waiting.
    /// </summary>
    Coroutine lanternReadyRoutine;

    #region LanternReady

    public void OnLanternLaunched(float delay = 0)
    {
        StartCoroutine(OnLanternLaunched_Routine(delay));
    }

    IEnumerator OnLanternLaunched_Routine(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        // Stopping the pending ready sequence keeps it from setting lanternReady after the launch.
        if (lanternReadyRoutine != null)
        {
            StopCoroutine(lanternReadyRoutine);
            lanternReadyRoutine = null;
        }

        // The indicator is hidden first, and the panel rewinds 1 s later.
        if (lanternReady)
        {
            HideLanternReadyUI();
            yield return new WaitForSeconds(1f);
        }

        appearAnimotion.Rewind();
    }
    #endregion

    #region Existing Lampofest LoopAnimClips

    /// <summary>
    /// Display or Hide the UI around the Lampofest UI
    /// </summary>
    public void DisplayLanternUI(bool display, float delay = 0)
    {
        // While ready, show and hide requests are ignored so the indicator stays on screen.
        if (lanternReady == false)
        {
            if (display)
            {
                StartCoroutine(ShowLanternUI(delay));
            }
            else
            {
                StartCoroutine(RewindLanternUI(delay));
            }
        }
    }

    /// <summary>
    /// Updates the UI for Lampofest with the new information
    /// </summary>
    public void UpdateLanternUI(int curr, int goal, float delay = 0, float duration = 5f)
    {
        // Cancels every running sequence on this component, including a pending OnLanternLaunched
        // routine.
        StopAllCoroutines();
        countTmp.text = curr + "/" + goal;

        // curr 3 and goal 5 shows "3/5" briefly; curr 5 or 6 against goal 5 takes the ready path,
        // where the panel stays up.
        if(curr < goal)
        {
            StartCoroutine(ShowAndRewindLanternUI(delay, duration));
        }
        else
        {
            lanternReadyRoutine = StartCoroutine(ShowAndRewindLanternReadyUI(delay, duration));
        }
    }

    IEnumerator ShowLanternUI(float delay) 
    {
        yield return new WaitForSeconds(delay);
        appearAnimotion.Play();
    }

    IEnumerator RewindLanternUI(float delay)
    {
        yield return new WaitForSeconds(delay);
        appearAnimotion.Rewind();
    }

    /// <summary>
    /// Nested iterators run inline: wait delay, show, wait duration, rewind. With delay 0 and
    /// duration 5, the panel is visible for 5 s.
    /// </summary>
    IEnumerator ShowAndRewindLanternUI(float delay, float duration)
    {
        yield return ShowLanternUI(delay);
        yield return RewindLanternUI(duration);
    }

    /// <summary>
    /// The panel is never rewound here; the indicator plays 1 s after the panel appears, and only
    /// then is lanternReady set.
    /// </summary>
    IEnumerator ShowAndRewindLanternReadyUI(float delay, float duration)
    {
        yield return ShowLanternUI(delay);
        yield return new WaitForSeconds(1f);
        lanternReadyAppearAnimotion.Play();

        lanternReady = true;
    }

    void HideLanternReadyUI()
    {
        lanternReadyAppearAnimotion.Rewind();
        lanternReady = false;
    }

    #endregion

}

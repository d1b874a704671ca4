/*
 * Shows a banner with the zone label and the localized biome name after a biome is discovered.
 * call fills the texts, shows the canvas and sets the animator's visible flag, then starts or
 * restarts the alive routine. That routine waits out the fade-in, counts _time down frame by
 * frame, then fades out and hides the canvas.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UiDiscoveryBiome : TinyObjectUiCanvas
{
    [SerializeField]
    [Localization(TiniesLanguages.SheetIdentity.ui)]
    protected string loca_zone_uid;

    public TextMeshProUGUI txtBiomeZone;
    public TextMeshProUGUI txtBiomeName;

    [SerializeField]
    private Animator animator;

    /// <summary>
    /// Remaining display time. call sets it and alive drains it.
    /// </summary>
    private float _time;

    [SerializeField]
    private AnimData_DiscoveryFeedback animData;

    private Coroutine _routine;

    private const string float_fadeIn  = "fadeInSpeed";
    private const string float_fadeOut = "fadeOutSpeed";
    private const string bool_visible  = "visible";

    public void call(TinyBiome biome)
    {
        var locaZone = TiniesLocalizationQuery.extractLocalization(loca_zone_uid);
        txtBiomeZone.SetText(locaZone);
        var locaBiome = TiniesLocalizationQuery.extractBiome(biome);
        txtBiomeName.SetText(locaBiome);
        Debug.Log("ui.discovery.biome :    " + biome + " => " + locaBiome, this);

        show();
        animator.SetBool(bool_visible, true);
        // With no positive DisplayDuration, _time keeps its last value. After a finished routine
        // that value is zero or below, so no routine starts and the banner stays shown.
        if (animData.DisplayDuration > 0)
        {
            _time = animData.DisplayDuration;
        }

        // A routine that is already running is stopped and started again with the refreshed _time.
        if (_time > 0)
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
            }
            _routine = StartCoroutine(alive());
        }
    }

    private IEnumerator alive()
    {
        // The fade speed is the inverse of the duration. For example, a FadeInDuration of 0.5
        // gives a speed of 2.
        animator.SetFloat(float_fadeIn, 1 / animData.FadeInDuration);
        yield return new WaitForSeconds(animData.FadeInDuration);
        while (_time > 0)
        {
            _time -= Time.deltaTime;
            yield return null;
        }


        animator.SetBool(bool_visible, false);
        animator.SetFloat(float_fadeOut, 1 / animData.FadeOutDuration);
        yield return new WaitForSeconds(animData.FadeOutDuration);
        hide();
        // Clearing the handle lets the next call start a new routine without stopping a finished
        // one.
        _routine = null;
    }
}

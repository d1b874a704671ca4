/*
 * Base for a temporary label whose text comes from solveLabel in a subclass. Awake clears the text
 * and hides the label in non-debug builds when filterInRelease is set. Start waits for a frame
 * shorter than one second, fills the text, joins the filterable registry and shows the label.
 * Update then hides it once timeOnScreen has run out.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public abstract class UiLabelTemp : MonoBehaviour, iUiFilterable
{
    [SerializeField]
    bool filterInRelease;

    [SerializeField]
    TextMeshProUGUI label;

    [SerializeField]
    float timeOnScreen;
    /// <summary>
    /// Counts down the remaining seconds; at zero or below, Update does nothing.
    /// </summary>
    float timer;

    protected abstract string solveLabel();

    private void Awake()
    {
        label.SetText(string.Empty);
        if (filterInRelease && !TiniesStatics.IsDebug)
        {
            hide();
        }
    }

    IEnumerator Start()
    {
        // Waits until a frame's deltaTime is under one second before the first fill.
        yield return new WaitUntil(() => { return Time.deltaTime < 1; });
        updateLabel();
        iUiFilterable.list.Add(this);
        call();
    }

    public void call()
    {
        // A timeOnScreen of zero or less leaves the timer as it is, so the label stays up until it
        // is hidden.
        if (timeOnScreen > 0)
        {
            timer = timeOnScreen;
        }

        this.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        iUiFilterable.list.Remove(this);
    }

    private void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                hide();
            }
        }
    }

    [ContextMenu("apply to textfield")]
    private void cmApply()
    {
        updateLabel();
    }

    private void updateLabel()
    {
        if (label == null)
        {
            return;
        }

        // With filterInRelease set, the text is blanked in every build, debug builds included.
        if (filterInRelease)
        {
            label.SetText(string.Empty);
            return;
        }

        var labStr = solveLabel();
        label.SetText(labStr);
    }

    public bool isVisible()
    {
        return this.gameObject.activeSelf;
    }

    public void show()
    {
        updateLabel();
        this.gameObject.SetActive(true);
    }

    public void hide()
    {
        this.gameObject.SetActive(false);
    }
}

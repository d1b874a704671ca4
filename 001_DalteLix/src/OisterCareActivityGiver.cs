/*
 * An activable tiny that also shows a panel with objective and progress texts. ShowActivityInfo
 * activates the panel and sets both texts. UpdateActivityInfo changes only the progress.
 * HideActivityInfo deactivates the panel but leaves the texts in place.
 */
using TMPro;
using UnityEngine;

public class OisterCareActivityGiver : OisterCareActivableTiny
{
    [Header("Activity Giver")]
    [Tooltip("Doit indiquer les objectifs à accomplir")]
    [SerializeField] private GameObject activityInfo;
    [Tooltip("Doit indiquer les objectifs à accomplir")]
    [SerializeField] private TextMeshProUGUI objectivUI;
    [Tooltip("Doit indiquer la progression des objectifs")]
    [SerializeField] private TextMeshProUGUI progressUI;

    #region ShowInfoTiny

    public void ShowActivityInfo(string objectiv, string progress)
    {
        activityInfo.SetActive(true);
        objectivUI.text = objectiv;
        progressUI.text = progress;
    }

    /// <summary>
    /// Does not activate the panel, so progress can change while it is hidden.
    /// </summary>
    public void UpdateActivityInfo(string progress)
    {
        progressUI.text = progress;
    }

    public void HideActivityInfo()
    {
        activityInfo.SetActive(false);
    }

    #endregion
}

/*
 * Displays one objective as a remaining count with an icon, and animates count changes. When the
 * count reaches zero, the number is swapped for a validation icon. SetupInfo fills and activates
 * the bubble; UpdateInfo runs a timed sequence.
 */
using System.Collections;
using DalteLix.Animotion;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalteLix;

public class CareObjectiveBubble : TiniesObject
{
    // Serialized Utilities
    [SerializeField] TextMeshProUGUI goalTmp;
    [SerializeField] Image goalIcon;
    [SerializeField] GameObject validationIcon;

    [SerializeField] ClipAnimotionController animotion;

    #region Setup

    public void SetupInfo(CareObjective objectif)
    {
        SetupInfo(objectif.goal, objectif.goalIcon);
    }

    public void SetupInfo(int goal, Sprite icon)
    {
        goalTmp.text = goal.ToString();
        goalIcon.sprite = icon;
        gameObject.SetActive(true);
    }

    #endregion

    #region Animation

    /// <summary>
    /// Updates the bubble with the new information
    /// </summary>
    public void UpdateInfo(int goal)
    {
        StartCoroutine(UpdateInfo_Routine(goal));
    }

    /// <summary>
    /// Timeline: a positive goal brings the number back at once, the bubble animates at 0.35 s, and
    /// the text changes and rewinds at 0.7 s, mid-animation. At zero the icon swap waits until the
    /// end. A negative goal changes only the text.
    /// </summary>
    IEnumerator UpdateInfo_Routine(int goal)
    {
        if (goal > 0)
        {
            goalTmp.gameObject.SetActive(true);
            validationIcon.SetActive(false);
        }

        yield return new WaitForSeconds(0.35f);

        animotion.Play();

        yield return new WaitForSeconds(0.35f);
        goalTmp.text = (goal).ToString();

        animotion.Rewind();

        if (goal == 0)
        {
            goalTmp.gameObject.SetActive(false);
            validationIcon.SetActive(true);
        }
    }

    #endregion
}

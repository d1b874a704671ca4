/*
 * Shows care objectives in an array of bubbles and uses one shared appear animation to show, hide
 * or briefly flash the panel. SetupObjectiveUI fills bubbles in order from the objectives.
 * ShowObjectiveUI and UpdateObjectiveUI each start their own coroutine that waits out its delay
 * before acting, so calls are not queued and can overlap on the same animation.
 */
using System.Collections;
using DalteLix.Animotion;
using UnityEngine;
using DalteLix;

public class CareEventUI : TiniesObject
{
    // Serialized variables
    [Tooltip("reference les objets qui gerent l'affichage du feedback des objectifs.")]
    [SerializeField] private CareObjectiveBubble[] objectiveBubbles;

    [SerializeField] ClipAnimotionController appearAnimotion;

    #region Setup

    public void SetupObjectiveUI(CareObjective[] objectives)
    {
        // When there are more objectives than bubbles, no bubble is set up at all. Bubbles past
        // objectives.Length are left as they were.
        if (objectives.Length > objectiveBubbles.Length)
        {
            return;
        }

        for (int i = 0; i < objectives.Length; i++)
        {
            objectiveBubbles[i].SetupInfo(objectives[i]);
        }
    }

    #endregion
   

    #region Animation

    /// <summary>
    /// Displays or hides the UI after a delay
    /// </summary>
    public void ShowObjectiveUI(bool show, float delay = 0)
    {
        StartCoroutine(DisplayObjectiveUI_Routine(show, delay));
    }

    IEnumerator DisplayObjectiveUI_Routine(bool show, float delay = 0)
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

    public void UpdateObjectiveUI(int index, int goal, float delay = 0, float duration = 3.65f)
    {
        StartCoroutine(UpdateObjectiveUI_Routine(index, goal, delay, duration));
    }
    /// <summary>
    /// Timeline: after delay the bubble at index (which must be within objectiveBubbles) starts its
    /// update and the panel appears, then after duration it hides. With delay 1 and the default
    /// 3.65, it shows at 1 s and hides at 4.65 s.
    /// </summary>
    IEnumerator UpdateObjectiveUI_Routine(int index, int goal, float delay = 0, float duration = 3.65f)
    {
        yield return new WaitForSeconds(delay);
        objectiveBubbles[index].UpdateInfo(goal);
        appearAnimotion.Play();
        yield return new WaitForSeconds(duration);
        appearAnimotion.Rewind();
    }

    #endregion
}

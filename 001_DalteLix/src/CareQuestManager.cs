/*
 * Routes care completions to callbacks. Other code assigns one Action per care kind through the
 * properties. CareCompletion picks the Action that matches the CareType it receives and invokes
 * it. A kind with no callback, or a CareType outside the seven handled cases, does nothing.
 */
using System;
using UnityEngine;

public class CareQuestManager : OisterBase
{
    public static CareQuestManager Instance;

    // first time completion actions
    private Action onPlayable;
    private Action onHelpable;
    private Action onProgress;
    private Action onGarden;
    private Action onCleanable;
    private Action onEvent;
    private Action onQuest;

    protected override void build()
    {
        base.build();
        // The first instance becomes the shared Instance, and duplicates destroy themselves.
        if (Instance == null) { Instance = this; }
        else { destroy(); }
    }
    /// <summary>
    /// Setting a property replaces the whole delegate, while += through it appends a handler.
    /// </summary>
    public Action OnPlayableFirstCompletion { get => onPlayable; set => onPlayable = value; }
    public Action OnHelpableFirstCompletion { get => onHelpable; set => onHelpable = value; }
    public Action OnProgressFirstCompletion { get => onProgress; set => onProgress = value; }
    public Action OnGardenFirstCompletion { get => onGarden; set => onGarden = value; }
    public Action OnCleanableFirstCompletion { get => onCleanable; set => onCleanable = value; }
    public Action OnEventFirstCompletion { get => onEvent; set => onEvent = value; }
    public Action OnQuestFirstCompletion { get => onQuest; set => onQuest = value; }

    /// <summary>
    /// Nothing here tracks whether a completion is the first one. Each call invokes the assigned
    /// callback, so callers decide when to report.
    /// </summary>
    public void CareCompletion(CareType careType)
    {
        switch (careType)
        {
            case CareType.playable:
                onPlayable?.Invoke();
                break;
            case CareType.helpable:
                onHelpable?.Invoke();
                break;
            case CareType.progress:
                onProgress?.Invoke();
                break;
            case CareType.garden:
                onGarden?.Invoke();
                break;
            case CareType.cleanableZone:
                onCleanable?.Invoke();
                break;
            case CareType.villageEvent:
                onEvent?.Invoke();
                break;
            case CareType.villageQuest:
                onQuest?.Invoke();
                break;
            default:
                break;
        }
    }

    protected override string getStamp()
    {
        return "[CareQuest Manager] ";
    }
}

/*
 * Quest log overlay. A grid lists every quest held by the SaintExupery singleton, and a detail
 * panel shows whichever quest is selected in the grid. Grid selection notifications arrive through
 * reactNotif, which rebuilds the detail panel asynchronously. The south pad button makes the
 * highlighted quest the active one unless it is completed. The left stick moves through the list
 * and the right stick scrolls the steps. Init must run before any input, because it creates the
 * step factory, fills the list and caches the steps scroll view.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using DalteLix.Factory;
using DalteLix.Singleton;
using DalteLix.UIComponent;
using UnityEngine;

public class UIQuestsMenu : UIOverlaySubscreen
{
    [Header("Components")]
    public UIComponentGrid questList;
    public UIComponentMultipart displayedQuest;
    public UIComponentItem questPrefab;
    public UIComponentText questStepPrefab;

    UIComponentScrollView stepsScrollView;
    Factory<UIComponent> stepFactory;

    UIComponentItem activeQuestItem;
    CancellationTokenSource cts;

    public override void Init()
    {
        base.Init();

        stepFactory = new GameObjectFactory<UIComponent>(questStepPrefab);
        stepFactory.StoreProducts(3);

        questList.Init();
        displayedQuest.Init();
        // The detail panel's children are addressed by position: 0 title, 1 biome, 2 summary, 3
        // steps scroll view. Reordering them in the panel breaks this cast and the
        // SetDisplayedQuest casts.
        stepsScrollView = (UIComponentScrollView)displayedQuest.GetChildAt(3);

        FeedQuestList(Singleton<SaintExupery>.instance);

        // self mediation
        questList.SetMediator(this);
        displayedQuest.SetMediator(this);
    }

    /// <summary>
    /// Creates one item per quest, with the quest name as its content. SwitchActiveQuest and
    /// UpdateDisplayedQuest later pass that name to GetQuestByName to find the quest again. The
    /// active quest gets the feedback marker and completed quests get the Completed state.
    /// </summary>
    void FeedQuestList(IEnumerable<Quest> quests)
    {
        var questItems = new List<UIComponent>();

        foreach (var aQuest in quests)
        {
            var questItem = Instantiate(questPrefab);
            questItem.SetContent(aQuest.data.QuestName, null);

            if (Singleton<SaintExupery>.instance.IsActiveQuest(aQuest))
            {
                questItem.SetOptionalFeedbackActive(true);
                // If more than one quest reported active, the last one in enumeration order would
                // be kept here.
                activeQuestItem = questItem;
            }

            if (aQuest.completed)
            {
                questItem.SetStateActive("Completed", true);
            }

            questItems.Add(questItem);
        }

        questList.Feed(questItems);
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        questList.AppearInstantly();
    }

    public override void DisappearInstantly()
    {
        questList.DisappearInstantly();
        displayedQuest.DisappearInstantly();
        base.DisappearInstantly();
    }

    public override void Select()
    {
        base.Select();
        questList.Select();
    }

    public override void Deselect()
    {
        base.Deselect();
        questList.Deselect();
    }

    public override void Dispose()
    {
        questList.Dispose();
        displayedQuest.Dispose();
        stepFactory.Dispose();
        base.Dispose();
    }

    public override bool CanInput()
    {
        return base.CanInput();
    }

    protected override bool processButtonReleased(InputButtons button)
    {
        // When quests are present, only PAD_SOUTH is handled and every other button returns false
        // without reaching the base class. With an empty list, all buttons go to the base
        // handling.
        if (questList.ChildCount() > 0)
        {
            if (button == InputButtons.PAD_SOUTH)
            {
                // The cast relies on every grid child being a UIComponentItem, as FeedQuestList
                // creates them.
                SwitchActiveQuest((UIComponentItem)questList.GetSelectedChild());
                return true;
            }
            else
            {
                return false;
            }
        }
        return base.processButtonReleased(button);
    }

    /// <summary>
    /// Gives up on null, on the item that is already active, and on completed quests. Otherwise it
    /// tells SaintExupery to switch and moves the highlight from the old item to the new one.
    /// </summary>
    void SwitchActiveQuest(UIComponentItem newActiveQuestItem)
    {
        if (newActiveQuestItem == null)
        {
            return;
        }

        if (newActiveQuestItem == activeQuestItem)
        {
            return;
        }

        string newActiveQuestName = newActiveQuestItem.GetContent().Item1;

        if (Singleton<SaintExupery>.instance.GetQuestByName(newActiveQuestName).completed)
        {
            return;
        }

        Singleton<SaintExupery>.instance.SetActiveQuestByName(newActiveQuestName);

        // Null-conditional because no quest may have been active when the list was built.
        activeQuestItem?.SetOptionalFeedbackActive(false);

        activeQuestItem = newActiveQuestItem;
        activeQuestItem.SetOptionalFeedbackActive(true);
    }

    public override bool processInputVertical(InputJoystickSide side, int direction)
    {
        if (side == InputJoystickSide.LEFT)
        {
            // Direction 1 moves down the list; any other value, including 0, moves up.
            if (direction == 1)
            {
                questList.MoveDown(1);
            }
            else
            {
                questList.MoveUp(1);
            }

            return true;
        }

        return false;
    }

    public override bool processInputStick(InputJoystickSide joy, Vector2 direction)
    {
        if (joy == InputJoystickSide.RIGHT)
        {
            // Only the vertical component of the right stick drives the steps scroll.
            stepsScrollView.Scroll(direction.y);
            return true;
        }
        return false;
    }

    protected override bool reactNotif(UIComponent sender, string eventName)
    {
        // Rebuilds the detail panel whenever an item reports selection; other notifications go to
        // the base class.
        if (eventName == "SELECTION")
        {
            if (sender is UIComponentItem item)
            {
                string quest = item.GetContent().Item1;
                UpdateDisplayedQuest(quest).Forget();
                return true;
            }
        }
        return base.reactNotif(sender, eventName);
    }

    async UniTaskVoid UpdateDisplayedQuest(string newQuestTitle)
    {
        // Cancels the token of any earlier rebuild before starting a new one, then waits for the
        // panel to disappear before refilling and showing it.
        cts?.Cancel();
        cts = new CancellationTokenSource();

        await displayedQuest.Disappear(cts.Token);

        var quest = Singleton<SaintExupery>.instance.GetQuestByName(newQuestTitle);
        SetDisplayedQuestTitle(quest.data.QuestName);
        SetDisplayedQuestBiome(quest.data.Location);
        SetDisplayedQuestSummary(quest.data.Summary);
        SetDisplayedQuestSteps(quest);

        displayedQuest.Appear().Forget();
    }

    void SetDisplayedQuestTitle(string title)
    {
        ((UIComponentText)displayedQuest.GetChildAt(0)).SetContent(title);
    }

    void SetDisplayedQuestBiome(string biome)
    {
        ((UIComponentText)displayedQuest.GetChildAt(1)).SetContent(biome);
    }

    void SetDisplayedQuestSummary(string summary)
    {
        ((UIComponentText)displayedQuest.GetChildAt(2)).SetContent(summary);
    }

    void SetDisplayedQuestSteps(Quest quest)
    {
        // Returns the previous step items to the factory before new ones are taken.
        stepsScrollView.Dispose(stepFactory);

        UIComponentText questStep;
        var questSteps = new List<UIComponent>();

        // Clamps the step to the last valid index, then lists steps from that index back to 0, so
        // the newest step comes first. Example: with StepCount 4 and step 6, lastStepIndex is 3
        // and the steps shown are 3, 2, 1, 0.
        int lastStepIndex = Mathf.Min(quest.step, quest.data.StepCount - 1);
        for (int i = lastStepIndex; i >= 0; i--)
        {
            questStep = (UIComponentText)stepFactory.GetProduct();
            questStep.SetContent(quest.data[i].Prompt);
            questStep.Disable();
            questSteps.Add(questStep);
        }

        // Every step starts disabled; only index 0, the highest step reached, is enabled, and only
        // while the quest is unfinished.
        if (!quest.completed)
        {
            questSteps[0].Enable();
        }

        stepsScrollView.Feed(questSteps);
        stepsScrollView.SetMediator(this);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using DalteLix.Singleton;

/// <summary>
/// The main interface through which to interact with the quest system.
/// </summary>
public class SaintExupery : Singleton<SaintExupery>, IEnumerable<Quest>
{
    public event EventHandler<QuestEventArgs> questEventTriggered;

    private List<QuestCrawler> quests;
    private QuestCrawler active;
    private CompletionStatusAndTypeComparer questComparer;

    public SaintExupery()
    {
        quests = new List<QuestCrawler>();
        questComparer = new CompletionStatusAndTypeComparer();
    }

    /// <summary>
    /// Enumerates snapshots; a yielded Quest does not follow later progress.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() => (this as IEnumerable<Quest>).GetEnumerator();
    public IEnumerator<Quest> GetEnumerator()
    {
        foreach (var crawler in quests)
        { 
            yield return CrawlerToQuest(crawler);
        }
    }

    public Quest GetActiveQuest()
    { 
        // With no active quest this returns a Quest whose IsNone is true.
        return CrawlerToQuest(active);
    }

    public bool IsActiveQuest(Quest quest)
    { 
        // Matches by quest name, so any Quest value with that name counts.
        return active != null && QuestNameToCrawler(quest.data.QuestName) == active;
    }

    public void SetActiveQuestByName(string questName) => SetActiveQuest(QuestNameToCrawler(questName));

    public Quest GetQuestByName(string questName)
    {
        return CrawlerToQuest(QuestNameToCrawler(questName));
    }

    /// <summary>
    /// Returns null for an unknown name; setting that as active clears the active quest.
    /// </summary>
    private QuestCrawler QuestNameToCrawler(string questName)
    {
        return quests.Find((crawler) => crawler.data.QuestName == questName);
    }

    /// <summary>
    /// Starts a new quest.
    /// </summary>
    /// <param name="data">The quest the new quest refers to</param>
    public void StartNewQuest(QuestData data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        var crawler = new QuestCrawler(data);
        // Crawlers compare by data asset, so starting the same quest twice does nothing.
        if (!quests.Contains(crawler))
        {
            quests.Add(crawler);
            SortQuests();

            // Only the first quest ever added, or the first after the list was empty, becomes
            // active automatically.
            if (quests.Count == 1)
            {
                SetActiveQuest(crawler);
            }
            HandleEvent(QuestEvent.Started, crawler);
        }
    }

    public void ReceiveEvent(string evt)
    {
        if (string.IsNullOrWhiteSpace(evt))
            return;

        // Sorting once after all quests have checked the event keeps the loop off a list being
        // reordered.
        bool partialOrder = false;
        foreach (var crawler in quests)
        {
            if (TryToUpdateQuest(crawler, evt))
            {
                partialOrder = true;
            }
        }

        if (partialOrder)
        {
            SortQuests();
        }
    }

    /// <summary>
    /// Updates a Quest by checking if the provided event fulfills the step of the quest that the crawler currently points to.
    /// If the check is successful, it's set to the next step of the Quest.
    /// Otherwise, the crawler stays.
    /// </summary>
    /// <param name="crawler">The crawler representing the present state of the quest</param>
    /// <param name="questEvent">The event string compared with the validation event of the current step.</param>
    /// <returns>Returns true if the crawler was updated, false otherwise.</returns>
    private bool TryToUpdateQuest(QuestCrawler crawler, string questEvent)
    {
        // Completed crawlers are skipped before asking for a step, which would throw.
        if (crawler.completed)
            return false;

        if (crawler.GetCurrentStep().ValidationEvent == questEvent)
        {
            UpdateQuest(crawler);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Delivers the new state of the Quest to everyone interested in it.
    /// Notifies them when the Quest has been completed.
    /// Unsets the Quest as the active one once completed.
    /// </summary>
    /// <param name="crawler">The new state of the quest</param>
    private void UpdateQuest(QuestCrawler crawler)
    {
        // Completing the active quest sends Completed while it is still active, then
        // ActiveQuestChanged with no quest.
        if (crawler.MoveNext())
        {
            HandleEvent(QuestEvent.Updated, crawler);
        }
        else
        {
            HandleEvent(QuestEvent.Completed, crawler);
            if (crawler == active)
            {
                SetActiveQuest(null);
            }
        }
    }

    /// <summary>
    /// Sets the active quest and notifies quest markers and other listeners.
    /// Passing null will cause the active quest to be unset.
    /// If a completed quest is passed, it will not be made active.
    /// </summary>
    private void SetActiveQuest(QuestCrawler crawler)
    {
        if (crawler != null && crawler.completed)
            return;

        active = crawler;
        HandleEvent(QuestEvent.ActiveQuestChanged, active);
    }

    /// <summary>
    /// Notifies all the observers of a quest that a change has occured.
    /// </summary>
    private void HandleEvent(QuestEvent eventType, QuestCrawler crawler)
    {
        // concernsActiveQuest is computed when sending, so it reflects the state at that moment.
        questEventTriggered?.Invoke(this, new QuestEventArgs(eventType, CrawlerToQuest(crawler), crawler == active));
    }

    /// <summary>
    /// A null crawler yields the default Quest, whose data is null.
    /// </summary>
    private Quest CrawlerToQuest(QuestCrawler crawler) => 
        crawler != null ? new(crawler.data, crawler.currentStepIdx) : default;

    private void SortQuests() => quests.Sort(questComparer);

    private class CompletionStatusAndTypeComparer : IComparer<QuestCrawler>
    {
        public int Compare(QuestCrawler a, QuestCrawler b)
        {
            int CompareCompletionStatus(QuestCrawler a, QuestCrawler b)
            {
                bool aCompleted = a.completed;
                bool bCompleted = b.completed;

                // Unfinished quests sort before finished ones; ties go to the QuestType order.
                if (aCompleted != bCompleted)
                    return aCompleted ? 1 : -1;

                return 0;
            }

            int card = CompareCompletionStatus(a, b);
            if (card != 0)
            {
                return card;
            }

            return Comparer<QuestType>.Default.Compare(a.data.Type, b.data.Type);
        }
    }

    private class QuestCrawler : IEquatable<QuestCrawler>
    {
        public QuestData data { get; }
        public int currentStepIdx { get; private set; }
        /// <summary>
        /// A quest with no steps counts as complete from the start.
        /// </summary>
        public bool completed => currentStepIdx >= data.StepCount;

        public QuestCrawler(QuestData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            this.data = data;
            currentStepIdx = 0;
        }

        public QuestStep GetCurrentStep()
        {
            if (completed)
                throw new InvalidOperationException("The crawler is already completed. There is no current step anymore");

            return data[currentStepIdx];
        }

        public bool MoveNext()
        {
            // The index may go one past the last step; completed then becomes true.
            currentStepIdx++;
            return !completed;
        }

        public override bool Equals(object obj) => obj is QuestCrawler crawler && Equals(crawler);
        public bool Equals(QuestCrawler other) => other != null && other.data == data;
        public override int GetHashCode() => data.GetHashCode();
    }
}

/// <summary>
/// Snapshot of a quest at one step; the default value means no quest.
/// </summary>
public readonly struct Quest
{
    public QuestData data { get; }
    public int step { get; }

    public bool completed => step >= data.StepCount;

    public Quest(QuestData data, int step)
    {
        this.data = data;
        this.step = step;
    }

    /// <summary>
    /// Empty prompt for no quest or a finished one.
    /// </summary>
    public string GetCurrentPrompt() => GetCurrentStep()?.Prompt ?? string.Empty;
    public QuestStep GetCurrentStep()
    {
        if (IsNone() || completed)
            return null;

        return data[step];
    }

    public bool IsNone() => data == null;
}

public class QuestEventArgs : EventArgs
{
    public QuestEvent eventType { get; }
    public Quest quest { get; }
    public bool concernsActiveQuest { get; }

    public QuestEventArgs(QuestEvent eventType, Quest quest, bool concernsActiveQuest)
    {
        this.eventType = eventType;
        this.quest = quest;
        this.concernsActiveQuest = concernsActiveQuest;
    }
}

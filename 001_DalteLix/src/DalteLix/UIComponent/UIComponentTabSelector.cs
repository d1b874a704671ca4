/*
 * Manages tabs fed as id-to-tab pairs, builds a header for each from a prefab (plus an optional
 * background ornament), and switches which tab is current. names, tabs and feedbacks are parallel
 * lists indexed by currentIdx, so a tab's id, content and header share one position. MoveNext and
 * MovePrevious wrap around and run the tabs' transition animations, while MoveSpecific jumps
 * without them. All three go through OnMove, which swaps the selection and refreshes the name and
 * counter labels. Headers built from image/background prefabs take their icon and color from
 * feedbackTabsData entries matched by name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Factory;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.UIComponent
{
	using Debug = UnityEngine.Debug;

	/// <summary>
	/// Display data for one category, matched to tab ids by name: the header icon and color, plus
	/// the counter shown as progressCount/progressMax.
	/// </summary>
	[System.Serializable]
	public class FeedbackTab_Data
	{
		public string name;
		public Sprite tabIcon;
		public Color tabColor;
		public int progressCount;
		public int progressMax;
	}
	public class UIComponentTabSelector : UIComponent, IEnumerable<UIComponentTab>
	{
        [Header("tabs components")]
        public UIComponentText tabName;
        public UIComponentText tabCounter;

        [Header("tabs headers")]
        [Tooltip("where content of active tab is placed")]
        public Transform tabContainer;
        public Transform feedbackContainer;
        public Transform feedbackContainerBack;

        public GameObject feedbackPrefab;
        public GameObject feedbackPrefabBack;

		public List<FeedbackTab_Data> feedbackTabsData = new();

        private List<string> names = new List<string>();
        private List<UIComponentTab> tabs = new List<UIComponentTab>();
        private List<UIComponent> feedbacks = new List<UIComponent>();
        private List<UIComponent> feedbacksBack = new List<UIComponent>();

        public bool HasMultipleTabs => names.Count > 0;

        private int currentIdx = 0;
        private CancellationTokenSource cts;


        public UIComponentTab GetCurrentTab()
        {
            // Throws when no tabs have been fed, because the list indexer is used directly.
            return tabs[currentIdx];
        }

        public string GetCurrentTabName()
        {
            return names[currentIdx];
        }

        public int GetHeaderMatchingIndex(string id)
        {
            // Returns the first header whose matchId accepts the id, or -1. A header is added only
            // when the prefab has a UIComponent, so this index matches a tab index only if every
            // feed produced a header.
            for (int i = 0; i < feedbacks.Count; i++)
            {
                if (feedbacks[i].matchId(id))
                    return i;
            }

            return -1;
        }

        public void SetProgressCounterData((string name, int progress, int max)[] datas)
        {
			foreach (var dat in datas)
			{
				// Only the first entry with a matching name is updated, and unknown names are
				// ignored; the counter label shows the new values the next time UpdateCountLabel
				// runs, which happens after each move.
				var d = feedbackTabsData.Where(x => x.name == dat.name).FirstOrDefault();
				if (d != null)
				{
					d.progressCount = dat.progress;
					d.progressMax = dat.max;
				}
			}
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        IEnumerator<UIComponentTab> IEnumerable<UIComponentTab>.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// Returning List's struct enumerator lets a foreach over the selector run without boxing;
        /// the interface versions forward to it.
        /// </summary>
        public List<UIComponentTab>.Enumerator GetEnumerator()
        {
            return tabs.GetEnumerator();
        }

        #region full reset

        public override void Dispose()
        {
            // Each tab and its header are disposed together, so feedbacks must hold one header per
            // tab; background ornaments are destroyed but not disposed.
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs[i].Dispose();
                feedbacks[i].Dispose();
            }

            base.Dispose();

            DisposeOfAllTabsAndFeedbacks();
        }

        private void DisposeOfAllTabsAndFeedbacks()
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                Destroy(tabs[i].gameObject);
                Destroy(feedbacks[i].gameObject);
            }

            foreach (var b in feedbacksBack)
                Destroy(b.gameObject);
            feedbacksBack.Clear();

            names.Clear();
            tabs.Clear();
            feedbacks.Clear();
        }

        public void Dispose(IRecycler<UIComponentTab> tabRecycler, IRecycler<UIComponent> feedbackRecycler)
        {
            base.Dispose();

            for (int i = 0; i < tabs.Count; i++)
            {
                // Tabs and headers are unparented before they go back to their recyclers, while
                // ornaments are always destroyed; the lists are then emptied so a later Feed
                // starts from nothing.
                tabs[i].transform.SetParent(null, false);
                feedbacks[i].transform.SetParent(null, false);
                tabRecycler.Recycle(tabs[i]);
                feedbackRecycler.Recycle(feedbacks[i]);
            }

            foreach (var b in feedbacksBack)
                Destroy(b.gameObject);
            feedbacksBack.Clear();

            names.Clear();
            tabs.Clear();
            feedbacks.Clear();
        }

        #endregion

        #region in/out feed/reset

        public void Feed(IDictionary<string/*id*/, UIComponentTab/*content*/> tabs)
		{
			UIComponent uFeedback;

			// Feed appends to the existing lists, so a second call without a Dispose adds tabs
			// after the old ones.
			foreach (var kvp in tabs)
			{
				// append tab
				kvp.Value.transform.SetParent(tabContainer, false);
				kvp.Value.Init();
				this.tabs.Add(kvp.Value);
				this.names.Add(kvp.Key);

				// generate tab header (nav)
				uFeedback = Instantiate(feedbackPrefab, feedbackContainer).GetComponentInChildren<UIComponent>();
                // GetComponentInChildren also checks the instance root; without a UIComponent the
                // problem is only logged and the tab gets no entry in feedbacks.
                if (uFeedback == null)
				{
					Debug.LogError("tab.feed : no feedback given ?", this);
				}
				else
				{
                    uFeedback.name = "header-"+kvp.Key;
					uFeedback.Init();

                    //specific im/bkg component case
                    if (uFeedback is UIComponentImageBkg uFeedbackImageAndBkg)
                    {
                        AssignIconAndColorToTabFeedback(uFeedbackImageAndBkg , kvp.Key);
                    }
               
                    feedbacks.Add(uFeedback);
				}

                // generate tab header background ornaments
                if (feedbackContainerBack != null)
                {
                    // The ornament reuses uFeedback; ornaments go into their own list and are
                    // shown at once when they are image/background components.
                    uFeedback = Instantiate(feedbackPrefabBack, feedbackContainerBack).GetComponentInChildren<UIComponent>();

                    if (uFeedback != null)
                    {
                        uFeedback.name = "header-" + kvp.Key;
                        uFeedback.Init();
                        if (uFeedback is UIComponentImageBkg bg)
                        {
                            AssignIconAndColorToTabFeedback(bg, kvp.Key);
                            bg.AppearInstantly();
                        }
                        feedbacksBack.Add(uFeedback);
                    }
                }

            }

            // Every feed starts again at the first tab and shows its id in the name label.
            currentIdx = 0;
			if (names.Count > 0)
                setTabName(names[currentIdx]);

            reactFeed();
        }
        public void primeTab(int desiredIndex)
        {
            // Sets the index without selection, transitions, label updates or a range check;
            // Appear, Select and the next move then use it.
            currentIdx = desiredIndex;
        }

        protected virtual void reactFeed()
		{
		}

		protected virtual void setTabName(string key)
        {
            if (names.Count < 0 || tabName == null)
                return ;
            // The key argument is not read; the label takes names[currentIdx], so currentIdx must
            // already point at the wanted tab.
            tabName.SetContent(names[currentIdx]);
        }

        private void AssignIconAndColorToTabFeedback(UIComponentImageBkg ui ,string category)
        {
            // The loop does not stop at a match, so with duplicate names the last entry wins; with
            // no match, the header is left unchanged after a warning.
            int dataIndex=-1;
            for (int j = 0; j < feedbackTabsData.Count; j++)
            {
                if (feedbackTabsData[j].name == category)
                {
                    dataIndex = j;
                }
            }

            if (dataIndex < 0)
            {
                Debug.LogWarning("failed to assign category : <color=red>"+ category+ "</color> | category is missing from tabs of menu", this);
                return;
                
            }

            ui.SetupIconAndBkg(feedbackTabsData[dataIndex].tabIcon, feedbackTabsData[dataIndex].tabColor);
        }

        private string EvalCounterLabelCount(string category)
        {

            if (feedbackTabsData.Count <= 0)
                return string.Empty;

            var d = feedbackTabsData.Where(x => x.name == category).FirstOrDefault();
            if (d == null)
                return string.Empty;

            // For progress 3 of 10 the label reads 3/10; missing data gives an empty string.
            return d.progressCount.ToString()+"/"+d.progressMax.ToString();
        }

        public override void SetMediator(IUIComponentMediator mediator)
        {
            base.SetMediator(mediator);

            // Only tabs receive the mediator; headers and labels are not given it here.
            foreach (var tab in tabs)
            {
                tab.SetMediator(mediator);
            }
        }

        public override void AppearInstantly()
        {
            base.AppearInstantly();

            tabName?.AppearInstantly();

            // Only the current tab is shown; the bounds check covers a selector with no tabs.
            if (currentIdx < tabs.Count)
                tabs[currentIdx].AppearInstantly();

            foreach (var f in feedbacks)
                f.AppearInstantly();
        }

        public override async UniTask Appear(CancellationToken token)
        {
            await base.Appear(token);

            // SetActive activates the tab and snaps its arrival clip to the end before the tab's
            // own Appear runs.
            if (currentIdx < tabs.Count)
                tabs[currentIdx].SetActive();

            // Headers animate without being awaited; the call finishes once the current tab and
            // the name label have appeared.
            foreach (var f in feedbacks)
                f.Appear(token).Forget();

            await UniTask.WhenAll(
                currentIdx < tabs.Count ? tabs[currentIdx].Appear(token) : UniTask.CompletedTask,
                tabName != null ? tabName.Appear(token) : UniTask.CompletedTask);
        }

        public override void DisappearInstantly()
        {
            base.DisappearInstantly();

            tabName?.DisappearInstantly();

            if (currentIdx < tabs.Count)
                tabs[currentIdx].DisappearInstantly();

            foreach (var f in feedbacks)
                f.DisappearInstantly();
        }

        public override async UniTask Disappear(CancellationToken token)
        {
            // The reverse order of Appear: headers first, then the tab and label together, and the
            // base component last.
            foreach (var f in feedbacks)
                f.Disappear(token).Forget();

            await UniTask.WhenAll(
                currentIdx < tabs.Count ? tabs[currentIdx].Disappear(token) : UniTask.CompletedTask,
                tabName != null ? tabName.Disappear() : UniTask.CompletedTask);

            await base.Disappear(token);
        }
        #endregion

        #region in/out select/deselect

        public override void Select()
        {
            base.Select();

            // With no tabs, or a primed index past the end, the base selection still happens but
            // nothing inside is selected.
            if (currentIdx >= tabs.Count)
            {
                Debug.LogError("index "+ currentIdx + " oob", this);
                return;
            }
            tabs[currentIdx].Select();
            feedbacks[currentIdx].Select();
        }

        public override void Deselect()
        {
            base.Deselect();
            if (currentIdx >= tabs.Count)
                return;
            tabs[currentIdx].Deselect();
            feedbacks[currentIdx].Deselect();
        }

        #endregion
        #region in/out move

        /// <summary>
        /// Returns TRUE if data is valid index.
        /// </summary>
        public bool MoveSpecific(string category)
        {
            // The last tab with the name wins; an unknown name leaves -1, which MoveSpecific(int)
            // rejects with an error log.
            int indexOfTab=-1;
            for (int i = 0; i < names.Count; i++)
            {
                if (names[i] == category)
                    indexOfTab=i;
            }

            return MoveSpecific(indexOfTab);
            
        }

        /// <summary>
        /// Returns TRUE if data is valid index.
        /// </summary>
        public bool MoveSpecific(int index)
        {
            if (index < 0 || index >= tabs.Count)
            {
                Debug.LogError("wrong index : "+index+" / "+tabs.Count);
                return false;
            }
            index = Mathf.Clamp(index, 0, tabs.Count - 1);
            // Unlike MoveNext and MovePrevious, a jump plays no transition animations and is not
            // blocked by CanMove.
            OnMove(index);
            SendNotification("TAB_SWITCHING");
            return true;
        }

        public int MoveNext()
        {
            if (!CanMove())
                return currentIdx;

            // Wraps around: with 3 tabs, moving on from index 2 gives Repeat(3, 3) = 0.
            int idx = (int)Mathf.Repeat(currentIdx + 1, tabs.Count);
            // Both transitions start at once and are not awaited; CanMove blocks further moves
            // while the current tab's clips are playing.
            tabs[currentIdx].GiveWayToNext().Forget();
            tabs[idx].TakeOverAsNext().Forget();
            OnMove(idx);


            SendNotification("TAB_SWITCHING");
            return idx;
        }

        public int MovePrevious()
        {
            if (!CanMove())
                return currentIdx;

            // Wraps backward: from index 0 with 3 tabs, Repeat(-1, 3) gives 2.
            int idx = (int)Mathf.Repeat(currentIdx - 1, tabs.Count);
            tabs[currentIdx].GiveWayToPrevious().Forget();
            tabs[idx].TakeOverAsPrevious().Forget();
            OnMove(idx);

            SendNotification("TAB_SWITCHING");
            return idx;
        }

        private bool CanMove()
        {
            // Needs at least two tabs and a valid index; only the current tab's animations are
            // checked for stability.
            return tabs.Count > 1 && currentIdx < tabs.Count && tabs[currentIdx].IsStable();
        }

        private void OnMove(int newIdx)
        {
            // The old tab and header are deselected only when the index changes.
            if (newIdx != currentIdx)
            {
                tabs[currentIdx].Deselect();
                feedbacks[currentIdx].Deselect();
            }
            currentIdx = newIdx;
            Debug.Log(" >> index "+ currentIdx, this);
            tabs[currentIdx].Select();
            feedbacks[currentIdx].Select();
            // The label update runs on its own, so OnMove returns before the name has changed.
            UpdateTabName();
        }

        private async UniTaskVoid UpdateTabName()
        {
            // Cancelling the previous label update stops rapid moves from overlapping their
            // hide-and-show of the name.
            cts?.Cancel();
            cts = new CancellationTokenSource();

            if (tabName != null)
                await tabName.Disappear(cts.Token);
            setTabName(names[currentIdx]);
            if (tabName != null)
                tabName.Appear(cts.Token).Forget();

            // The counter is updated after the name label has finished hiding.
            UpdateCountLabel();
        }

        protected virtual void UpdateCountLabel(){
            if (tabCounter)
            {
                string counterLabelString = EvalCounterLabelCount(names[currentIdx]);
                tabCounter.SetContent(counterLabelString);

                // Subclasses decide visibility by overriding IsCountLabelVisible; the base version
                // always shows the counter.
                tabCounter.gameObject.SetActive(IsCountLabelVisible());
            }

		}

        protected virtual bool IsCountLabelVisible()
        {
            return true;
        }

        #endregion

        public override string stringify()
        {
            var s =  base.stringify();
            foreach (var tab in tabs)
            {
                s += '\n' + tab.name + " ? " + tab.IsVisible();
            }
            return s;
        }
    }
}

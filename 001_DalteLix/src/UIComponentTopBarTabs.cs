/*
 * Runs a row of tabs, each a header with an animator and a subscreen, and keeps one tab shown and
 * selected. A tab counts as available unless it is a UICanvasConstruction whose feature is still
 * locked; unavailable headers have their animator objects deactivated and are skipped when moving.
 * Init, Dispose, Enable and SetMediator are passed on to every tab, while appearing and hiding
 * reach only the current one. SetTab performs the switch and sends TAB_SWITCHING.
 */
using DalteLix.Chronos;
using DalteLix.Singleton;
using DalteLix.UIComponent;
using UnityEngine;

public class UIComponentTopBarTabs : UIComponent
{
    private const string bool_visile = "visible";

    [System.Serializable]
    public struct TabsHeader
    {
        public RectTransform rect;

        public Animator animator;

        public UIOverlaySubscreen tab;

        public bool IsAvailable
        {
            get
            {
                return (tab as UICanvasConstruction) == null || (tab as UICanvasConstruction).IsFeatureUnlocked();
            }
        }

        public void evalPresence()
        {
            animator.gameObject.SetActive(IsAvailable);
        }

        public void toggleHeaderFlag(bool flag)
        {
            if (!IsAvailable)
            {
                flag = false;
            }
            if (animator == null)
            {
                return;
            }
            // The animator parameter is written only when it differs from the wanted value.
            if (animator.GetBool(bool_visile) != flag)
            {
                animator.SetBool(bool_visile, flag);
            }
        }
    }

    [SerializeField]
    private TabsHeader[] headers;

    private int currTabIndex;

    protected override bool isVerbose()
    {
        return (Terbosity.Menuing);
    }

    public UIOverlaySubscreen CurrentTab
    {
        get
        {
            // currTabIndex starts at 0, so the first header is current until a move; a negative
            // index gives null.
            if (currTabIndex >= 0)
            {
                return headers[currTabIndex].tab;
            }
            return null;
        }
    }

    public UIOverlaySubscreen[] Tabs
    {
        get
        {
            var tabs = new System.Collections.Generic.List<UIOverlaySubscreen>();
            foreach (var header in headers)
            {
                tabs.Add(header.tab);
            }
            return tabs.ToArray();
        }
    }

    private int NumTabs => headers.Length;

    public bool CanSwapTabs
    {
        get
        {
            int res = 0;
            foreach (var header in headers)
            {
                if (header.IsAvailable)
                {
                    res++;
                }
            }
            // Swapping needs at least two available tabs.
            return (res > 1);
        }
    }

    public override void Init()
    {
        base.Init();

        foreach (var header in headers)
        {
            header.tab.Init();
            //  (must be afterwards).
            header.evalPresence();
            // Every header starts with its visible flag off; Select later turns on the current
            // one.
            header.toggleHeaderFlag(false);
        }
    }

    public override void Select()
    {
        base.Select();
        // current subscreen init selected
        SetTab(currTabIndex);
    }

    public override void Deselect()
    {
        base.Deselect();
        CurrentTab.Deselect();
    }

    public override void Dispose()
    {
        foreach (var header in headers)
        {
            header.tab.Dispose();
        }
        base.Dispose();
    }

    public override void SetMediator(IUIComponentMediator mediator)
    {
        base.SetMediator(mediator);
        foreach (var header in headers)
        {
            header.tab.SetMediator(mediator);
        }
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        CurrentTab?.AppearInstantly();
    }

    public override void DisappearInstantly()
    {
        base.DisappearInstantly();
        CurrentTab?.DisappearInstantly();
    }

    public override void Enable()
    {
        base.Enable();
        foreach (var header in headers)
        {
            header.tab.Enable();
        }
    }

    public void MoveNext()
    {
        Move(1);
    }

    public void MovePrevious()
    {
        Move(-1);
    }

    private void Move(int direction)
    {
        int prospectiveIndex = currTabIndex;

        // search, wrap around, tab must be available
        do
        {
            // Adding NumTabs keeps the left operand non-negative, since % keeps the sign in C#:
            // with 4 tabs, -1 from 0 gives 3 and +1 from 3 gives 0. The loop ends only on an
            // available header, so at least one must be available. If only the current one is, it
            // is chosen again.
            prospectiveIndex = (prospectiveIndex + direction + NumTabs) % NumTabs;
        }
        while (!headers[prospectiveIndex].IsAvailable);

        SetTab(prospectiveIndex);
    }

    private void SetTab(int newIndex)
    {
        for (int i = 0; i < headers.Length; i++)
        {
            // Presence is re-evaluated on every switch, so a tab unlocked since Init gets its
            // header back.
            headers[i].evalPresence();
            headers[i].toggleHeaderFlag(i == newIndex);

            if (i != newIndex)
            {
                headers[i].tab.Deselect();
                headers[i].tab.DisappearInstantly();
            }
        }

        currTabIndex = newIndex;

        if (currTabIndex < 0)
        {
            Debug.LogError("no tab selected ?");
            return;
        }

        CurrentTab.AppearInstantly();

        // The tab is shown before it is selected, and Select runs only for a tab not already
        // selected.
        if (!CurrentTab.Selected)
        {
            CurrentTab.Select();
        }

        SendNotification("TAB_SWITCHING");
    }
}

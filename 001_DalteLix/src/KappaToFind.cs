/*
 * Lets a kappa report to a findable object that its brain has found it, together with whether the
 * brain is selected. The kappa listens to its finder's found and unfound events, remembers the
 * current findable, and sends FoundBy or UnfoundBy only while not frozen. When selection or
 * freezing changes, it withdraws and re-sends the report so the findable sees matching calls.
 * SelectEvent and DeselectEvent carry a brain and a findable.
 */
using fwp.industries.facebook;

public readonly struct SelectEvent {
    public BrainBase brain { get; }
    public IFindable findable { get; }

    public SelectEvent(BrainBase brain, IFindable findable) {
        this.brain = brain;
        this.findable = findable;
    }
}

public readonly struct DeselectEvent {
    public BrainBase brain { get; }
    public IFindable findable { get; }

    public DeselectEvent(BrainBase brain, IFindable findable) {
        this.brain = brain;
        this.findable = findable;
    }
}

public abstract class KappaToFind : KappaAction, ISelectable {
    private KappaFinder finder;
    private bool selected;

    protected abstract KappaFinder GetFinder();

    protected IFindable findable { get; private set; }


    /// <summary>
    /// Subscribes once the finder is known; OnBrainDestroy removes the same handlers.
    /// </summary>
    public override void Init(BrainBase brain) {
        base.Init(brain);
        finder = GetFinder();
        if (finder != null) {
            finder.onFound += OnFound;
            finder.onUnfound += OnUnfound;
        }
    }

    public override void OnBrainDestroy() {
        base.OnBrainDestroy();
        if (finder != null) {
            finder.onFound -= OnFound;
            finder.onUnfound -= OnUnfound;
        }
    }

    /// <summary>
    /// Unfinds with the old flag, flips it, then finds with the new one, so the findable gets an
    /// UnfoundBy and FoundBy pair with matching flags.
    /// </summary>
    void ISelectable.onSelected() {
        bool active = !isFreezed();
        if (active) Unfind(findable);
        selected = true;
        if (active) Find(findable);
    }

    void ISelectable.onUnselected() {
        bool active = !isFreezed();
        if (active) Unfind(findable);
        selected = false;
        if (active) Find(findable);
    }

    bool ISelectable.IsSelectable() {
        return true;
    }

    /// <summary>
    /// Freezing withdraws the current report and unfreezing re-sends it; nothing happens when
    /// nothing is found.
    /// </summary>
    protected override void onFreeze(bool freezed) {
        base.onFreeze(freezed);
        if (HasFoundSomething()) {
            if (freezed) {
                Unfind(findable);
            } else {
                Find(findable);
            }
        }
    }

    protected virtual void OnFound(IFindable foundFindable) {
        // Stored even while frozen, so unfreezing can report it later.
        findable = foundFindable;
        if (foundFindable != null && !isFreezed()) {
            Find(foundFindable);
        }
    }

    protected virtual void OnUnfound(IFindable unfoundFindable) {
        findable = null;
        if (unfoundFindable != null && !isFreezed()) {
            Unfind(unfoundFindable);
        }
    }

    private void Find(IFindable findable) {
        findable?.FoundBy(brain, selected);
    }

    private void Unfind(IFindable findable) {
        findable?.UnfoundBy(brain, selected);
    }

    protected bool HasFoundSomething() {
        return findable != null;
    }
}

/*
 * Lets the player pick a buildable of one meta type from a carousel, ghost it on a construction
 * slot and place it. Select clears the slot and fills the carousel from the construction manager's
 * list for GetMeta(). A carousel selection loads the matching buildable, FocusBuilder ghosts it
 * and picks a slot through solveAvailableSlot, and selectSlot shows the ghost and asks for the
 * camera to lock on it. The place button starts execPlacing, which places the buildable and waits
 * for construction before closing the screen. _unlocked, buildable_current and slot_current are
 * shared by these steps, and _unlocked must stay index-aligned with the carousel items.
 */
using fwp.screens;
using System.Collections;
using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public abstract class UICanvasConstruction : UIOverlaySubscreen
{
    [Header("UI Components")]
    public UIComponentCaroussel itemsCaroussel;
    public UIComponentText itemName;
    public UIComponentText unlockedItemsCounter;

    [Header("inputs.specifics")]
    public UIComponentControllerInput input_place;
    public UIComponentControllerInput input_change_carr;
    public UIComponentControllerInput input_change_slots;

    [SerializeField, ReadOnly] OisterBuildable buildable_current;
    ConstructionPresetPosition slot_current;

    List<SignatureBuildable> _unlocked = new List<SignatureBuildable>();

    //----

    protected abstract MetaType GetMeta();
    protected abstract bool CanChangeSlot();
    public abstract bool IsFeatureUnlocked();
    public OverlayDecorator ODecorator => Overlay as OverlayDecorator;

    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
    public bool IsMeta(MetaType meta) { return GetMeta() == meta; }

    //----

    public OisterBuildable ActiveBuildable => buildable_current;
    public bool HasActiveSelection => buildable_current != null;
    /// <summary>
    /// With slot switching off, the place prompt is allowed without a slot; otherwise it needs a
    /// chosen slot that is not yet filled.
    /// </summary>
    bool IsActiveSlotFree
    {
        get
        {
            if (!CanChangeSlot())
                return true;

            if (slot_current == null)
                return false;

            if (slot_current.IsFilled)
                return false;

            return true;
        }
    }

    // Navigation -----

    public override void SetMediator(IUIComponentMediator mediator)
    {
        base.SetMediator(mediator);
        foreach (var child in Children)
        {
            child.SetMediator(this);
        }
    }

    public override void Init()
    {
        // The carousel is registered as a child before base.Init and only then given this object
        // as mediator, so its selection notices come to reactNotif.
        AddChild(itemsCaroussel);
        base.Init();
        itemsCaroussel.SetMediator(this);
    }

    void FetchUnlockedBuildables()
    {
        MetaType meta = GetMeta();

        // Cleared first so that repeated Select calls rebuild the list instead of appending to it;
        // a missing manager leaves it empty.
        _unlocked.Clear();

        //check singleton access
        if (TiniesConstructionManager.instance == null)
        {
            Debug.LogWarning("can't : no construction manager presence ?");
        }
        else
        {
            var buildables = TiniesConstructionManager.instance.GetAvailablesToBeBuilt(meta);
            _unlocked.AddRange(buildables);
        }

        if (_unlocked.Count <= 0)
        {
            Debug.LogWarning("can't : <b>nothing unlocked</b> to populate carr");
        }
    }

    // -----

    protected override UIComponentControllerInput[] GetInputs()
    {
        List<UIComponentControllerInput> inputs = new List<UIComponentControllerInput>(base.GetInputs());
        // The place prompt is added only when IsActiveSlotFree, and the slot-switch prompt only
        // when the subclass allows switching.
        if (IsActiveSlotFree)
            inputs.Add(input_place);
        inputs.Add(input_change_carr);

        if (CanChangeSlot())
            inputs.Add(input_change_slots);
        return inputs.ToArray();
    }

    // Caroussel -----

    public override void Select()
    {
        // Dropping the slot first clears the one left from a previous visit before the carousel is
        // refilled.
        selectSlot(null);
        InitializeItemCaroussel();
        base.Select();
    }

    void InitializeItemCaroussel()
    {
        FetchUnlockedBuildables();

        solveUnlockCount();

        CarousselItemContent[] content = new CarousselItemContent[_unlocked.Count];
        // Item i is built from _unlocked[i], and reactCarrousselItemChange reads the buildable
        // back by the same index; every item is marked unlocked because the list holds only what
        // the manager offers.
        for (int i = 0; i < content.Length; i++)
        {
            SignatureEncyclopedia sign = _unlocked[i];

            content[i] = new CarousselItemContent(
                sign.ui.getDefaultIcon(), //item icon
                Color.white, Color.white, //bgcolor : active/inactive
                true
            );
        }

        itemsCaroussel.SetContent(content);

        // With nothing unlocked, the name label shows a placeholder instead of keeping the last
        // name.
        if (content.Length == 0)
        {
            itemName.SetContent("---");
        }

        itemName.AppearInstantly();
        itemsCaroussel.AppearInstantly();
    }

    void solveUnlockCount()
    {
        // Skipped when the counter is absent or its GameObject is inactive.
        if (unlockedItemsCounter != null && unlockedItemsCounter.gameObject.activeSelf)
        {
            MetaType meta = GetMeta();

            var book = GuardianData.Library.getBookByMeta(meta);
            if (book == null)
            {
                Debug.LogError("no book meta ? of type : " + meta);
                return;
            }

            var signatures = book.getSignatures();
            if (signatures == null)
                Debug.LogError("signatures[] null from book of meta ?");

            // Shows unlocked over total signatures in the meta's book; for example, 3 unlocked out
            // of 10 signatures gives "3/10".
            unlockedItemsCounter.SetContent($"{_unlocked.Count}/{signatures.Length}");
        }
    }

    public override void Deselect()
    {
        base.Deselect();
        // The buildable is released before its slot is cleared; a buildable whose construction is
        // busy is kept (see UnfocusBuilder).
        UnfocusBuilder();
        clearSlot();
    }

    void clearSlot()
    {
        if (slot_current != null)
        {
            slot_current.clear();
            slot_current = null;
        }
    }

    protected void selectSlot(ConstructionPresetPosition preset)
    {
        // Reselecting the same preset keeps it as it is; only a different one causes the old slot
        // to be cleared.
        if (slot_current != preset)
        {
            clearSlot();
        }

        slot_current = preset;

        if (slot_current != null)
        {
            // The ghost is moved only when a buildable is focused, while a camera lock is
            // requested for any non-null slot.
            if (buildable_current != null)
                slot_current.ghostTo(buildable_current);

            lockCameraOnBuildable();
        }

        footerRefresh();
    }

    // -----

    void lockCameraOnBuildable()
    {
        SendNotification("LockCameraOnBuildable");
    }

    void FocusBuilder(OisterBuildable ob)
    {
        // A different non-null buildable releases the previous one first; passing null drops the
        // reference without calling Unfocus.
        if (ob != null && ob != buildable_current)
        {
            UnfocusBuilder();
        }

        buildable_current = ob;

        if (buildable_current != null)
        {
            itemName.SetContent(buildable_current.signature.ui.DisplayNameLocalized);
            buildable_current.setStateGhosting(true);

            // If no slot is found, the buildable stays focused and ghosting but has no slot, and
            // an error is logged.
            ConstructionPresetPosition present = solveAvailableSlot();
            if (present == null)
            {
                Debug.LogError("no slot for buildable : " + buildable_current);
            }
            else
            {
                selectSlot(present);
            }
        }

        footerRefresh();
    }

    protected virtual ConstructionPresetPosition solveAvailableSlot()
    {
        // The base version stores the first preset directly in slot_current, so the later
        // selectSlot call in FocusBuilder sees the same preset and does not clear it. A slot
        // already chosen is kept.
        if (slot_current == null)
        {
            slot_current = TiniesConstructionManager.instance.presets.getFirst(GetMeta());
        }

        return slot_current;
    }

    protected virtual ConstructionPresetPosition solveNextSlot(int direction)
    {
        // direction comes from the vertical stick and is passed to the presets lookup together
        // with the current slot.
        return TiniesConstructionManager.instance.presets.getNextAvailable(GetMeta(), direction, slot_current);
    }

    void UnfocusBuilder()
    {
        if (buildable_current == null)
            return;

        // A buildable whose construction is busy is neither unfocused nor forgotten, so it stays
        // the active selection.
        if (buildable_current != null && !buildable_current.IsConstructionBusy)
        {
            buildable_current?.Unfocus();
            buildable_current = null;
        }
    }

    protected void UpdateItemDisplay(OisterBuildable buildable)
    {
        if (buildable == null)
        {
            Debug.LogWarning("construction: can't update UI, item param is null (no selection ?)", this);
            return;
        }

        itemName.SetContent(buildable.signature.ui.DisplayNameLocalized);
    }

    // ----- actions

    public bool PlaceSelection()
    {
        if (buildable_current == null)
        {
            Debug.LogError("can't : place null ghost, no active selection");
            return false;
        }

        // Returns true as soon as the coroutine is started on the mediator, not when placement
        // finishes.
        GetMediator().StartCoroutine(execPlacing(buildable_current));
        return true;
    }

    IEnumerator execPlacing(OisterBuildable oBuildable)
    {
        if (oBuildable == null)
        {
            Debug.LogError("no building focused to place ?");
            yield break;
        }

        if (slot_current == null)
        {
            Debug.LogError("no slot focused to place ?");
            yield break;
        }

        // Order: place on the slot, mark as constructing, let the manager check dependencies, then
        // hide and lock this screen.
        slot_current.placeTo(oBuildable);
        oBuildable.setConstructing();
        TiniesConstructionManager.instance?.checkBuildingDeps(oBuildable);

        SendNotification("HideAndLock"); //^ there is potential blocking issues in this screen

        // Polls every frame until construction ends, then aligns to the builder; if the overlay
        // was closed in the meantime, the coroutine stops without sending Close.
        yield return new WaitUntil(() => oBuildable.IsStateConstructed);

        ODecorator.alignActiveMerlieToBuilder(oBuildable);
        if (!Overlay.isOpened()) //^ you escaped ?
            yield break;

        // Close is sent only once no hint is visible.
        yield return new WaitUntil(() => !CommonUiMgr.instance.hints.AnyHintVisible);
        SendNotification("Close");
    }

    IEnumerator execWaitConstructed(OisterBuildable building)
    {
        if (building.IsStateConstructed)
        {
            Debug.LogWarning(building + "\talready constructed ?", building);
            yield break; //wait nothing !
        }

        SendNotification("HideAndLock");

        float time = Time.time;
        float _dt = 0;
        while (!building.IsStateConstructed)
        {
            float dt = Time.time - time;
            // Logs about once per whole second: truncating 0.98 and 1.01 gives 0 and 1, so the
            // second of those frames logs.
            if ((int)_dt != (int)dt)
            {
                Debug.Log(" ... " + dt, this);
            }
            _dt = dt;

            yield return null;
        }

        // One more frame passes after construction ends before the coroutine finishes.
        yield return null; //one frame to update all of the other if need

    }

    /// <summary>
    /// used in headquarter building customize when toggle from craft to uses
    /// </summary>
    public void UnplaceBuildable()
    {
        buildable_current.Unplace();
        // Re-enables the place prompt and takes the carousel away, which leaves placement as the
        // next action.
        input_place.SetLocked(false);
        input_place.AppearInstantly();

        itemsCaroussel.Disable();
        itemsCaroussel.DisappearInstantly();
    }

    // -----

    public override bool CanInput()
    {
        // While buildables are unlocked but none is selected yet, no input reaches the base handler, close included.
        if (!HasActiveSelection && _unlocked.Count > 0)
            return false;
        return base.CanInput();
    }

    protected override bool processButtonReleased(InputButtons button)
    {
        // The place button is recognised only while a footer bar exists; every other button, and
        // every button when there is no bar, goes to the base handler.
        if (footer.bar != null)
        {
            if (UIComponentControllerInputBar.IsButton(button, input_place))
            {
                return PlaceSelection();
            }

            return base.processButtonReleased(button);
        }

        return base.processButtonReleased(button);
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (joy == InputJoystickSide.LEFT)
        {
            // The left stick steps the carousel, and a zero direction returns false without
            // reaching the base handler; other sticks go to the base.
            if (direction == 1) itemsCaroussel.MoveNext(+1);
            else if (direction == -1) itemsCaroussel.MovePrev(-1);
            else return false;
            return true;
        }

        return base.processInputHorizontal(joy, direction);
    }

    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (joy == InputJoystickSide.LEFT)
        {
            if (CanChangeSlot())
            {
                // Only a different slot consumes the input; if the lookup returns the current
                // slot, the input falls through to the base handler.
                var present = solveNextSlot(direction);
                if (present != slot_current)
                {
                    selectSlot(present);
                    return true;
                }
            }
        }

        return base.processInputVertical(joy, direction);
    }

    protected override bool reactNotif(UIComponent sender, string eventName)
    {
        if (sender == itemsCaroussel && eventName == "CHILD_SELECTION")
        {
            reactCarrousselItemChange();
            return true;
        }

        return base.reactNotif(sender, eventName);
    }

    void reactCarrousselItemChange()
    {
        // An empty carousel changes nothing, so the current buildable is kept.
        if (itemsCaroussel.IsEmpty())
        {
            return;
        }

        UnfocusBuilder();
        int index = itemsCaroussel.GetCurrentItemIndex();
        // Guards against a carousel that has more items than _unlocked, which would break the
        // index alignment.
        if (index >= _unlocked.Count)
        {
            Debug.LogError("notif.CHILD_SELECTION: /! not enought unlocked buildables for carroussel");
            Debug.LogError(" > selected index #" + index + " | unlocked items x" + _unlocked.Count);
            return;
        }

        SignatureEncyclopedia sign = _unlocked[index];

        // The buildable is loaded by identity in a coroutine, so it is focused and named only once
        // the callback runs; the previous one was already released above.
        StartCoroutine(OisterBuildable.execLoad(sign.Identity, (building) =>
        {
            FocusBuilder(building);
            UpdateItemDisplay(building);
        }));
    }
}

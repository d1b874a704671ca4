/*
 * Hosts a set of kappa components on one object and drives them. Build gathers every KappaBase
 * under the object, creating a KappaController child first if none exists, and setup runs their
 * three init passes. Materialize and dematerialize subscribe or unsubscribe the brain and publish
 * an event on the message broker. Each frame only the active, enabled kappas are updated with a
 * time-scaled delta, while lookups by type go through lazily built family lists that later
 * additions and removals keep current. Selection and input calls fan out to the kappas
 * implementing the matching interface, and the extension class locks the controller in MastaLocked
 * until a condition holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cysharp.Threading.Tasks;
using fwp.industries.facebook;
using DalteLix.Chronos;
using DalteLix.Collections;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Published on the message broker once a brain has materialized and all its kappas have been
/// materialized.
/// </summary>
public readonly struct BrainMaterializationEvent {
    public BrainBase materializedBrain { get; }

    public BrainMaterializationEvent(BrainBase materializedBrain) {
        this.materializedBrain = materializedBrain;
    }
}

/// <summary>
/// Published once a brain has dematerialized, after its kappas were dematerialized and reset.
/// </summary>
public readonly struct BrainDematerializationEvent {
    public BrainBase dematerializedBrain { get; }

    public BrainDematerializationEvent(BrainBase dematerializedBrain) {
        this.dematerializedBrain = dematerializedBrain;
    }
}

public abstract class BrainBase : TiniesMiomeObject, IChronide, ITriggerArea, iTiniesFacebook,
    ISelectableController {
    [SerializeField, FormerlySerializedAs("bbox")]
    private BoundingBoxBounds _bbox;

    private TriggersChecker _checker;
    /// <summary>
    /// Indices below kappasNumActive hold the active kappas and the rest hold the inactive ones;
    /// only that front part is updated each frame.
    /// </summary>
    private List<KappaBase> kappas;
    private int kappasNumActive;
    /// <summary>
    /// One kappa per concrete type; adding a second kappa of the same concrete type makes
    /// Dictionary.Add throw.
    /// </summary>
    private Dictionary<Type, KappaBase> kappasOrderedByType;
    /// <summary>
    /// Cache keyed by the type asked for in GetCapacitiesOfType; each list holds every kappa
    /// assignable to its key, active or not.
    /// </summary>
    private Dictionary<Type, System.Collections.IList> kappasOrderedByFamily;
    private EphemeralObject ephemeral = null;

    [SerializeField, ReadOnly] private bool selectable;
    [SerializeField, ReadOnly] private bool selected;


    protected override bool isVerbose() {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.brain);
    }

    public BoundingBoxBounds bbox => _bbox;
    public BoundingBox getBbox() => _bbox;

    /// <summary>
    /// Creates the checker component on first access; setCheckerActivity and the update loops never
    /// create it.
    /// </summary>
    public TriggersChecker TriggersChecker {
        get {
            if (_checker == null) {
                _checker = gameObject.AddComponent<TriggersChecker>();
            }

            return _checker;
        }
    }

    public KappaController controller { get; private set; }

    public Transform parent {
        get => transform.parent;
        set => transform.SetParent(value);
    }


    protected override void build() {
        base.build();

        // Appends a random suffix from 1000 to 9998 (the int overload of Random.Range excludes its
        // maximum) to tell instances apart by name.
        name += string.Format("-{0}", UnityEngine.Random.Range(1000, 9999));

        kappas = new List<KappaBase>();
        kappasOrderedByType = new Dictionary<Type, KappaBase>();
        kappasOrderedByFamily = new Dictionary<Type, System.Collections.IList>();

        // Runs before collecting, so a newly created controller is picked up by the loop below and
        // then assigned to controller.
        CreateControllerIfNoneExists();
        foreach (KappaBase capacity in GetComponentsInChildren<KappaBase>()) {
            AddToCollections(capacity);
        }
        // Exact-type lookup, so a subclass of KappaController would not be found here.
        controller = GetConcreteCapacityOfType<KappaController>();

        // Forcing the flag to true first makes SetSelectable see a change, so each
        // ISelectableCallback kappa receives OnBecameUnselectable once at build.
        selectable = true;
        SetSelectable(false);
    }

    public void setCheckerActivity(bool flag) {
        if (_checker != null) {
            _checker.enabled = flag;
        }
    }

    private void CreateControllerIfNoneExists() {
        if (GetComponentInChildren<KappaController>() == null) {
            new GameObject("Controller").AddComponent<KappaController>().transform.SetParent(transform, false);
        }
    }

    /// <summary>
    /// Three separate passes, so every kappa finishes EarlyInit before any Init runs and every Init
    /// before any LateInit; the base setup runs last.
    /// </summary>
    protected override void setupInternal() {
        foreach (KappaBase capacity in GetCapacities()) {
            capacity.EarlyInit();
        }

        foreach (KappaBase capacity in GetCapacities()) {
            capacity.Init(this);
        }

        foreach (KappaBase capacity in GetCapacities()) {
            capacity.LateInit();
        }

        base.setupInternal();
    }

    protected override void onDestroy() {
        base.onDestroy();
        TinyFacebook.unsub(this);
        SingletonMono<Chronos>.instance.Unsubscribe(this);

        foreach (KappaBase capacity in GetCapacities()) {
            capacity.OnBrainDestroy();
        }
    }

    protected override void reactMaterialize() {
        base.reactMaterialize();

        // Kappas are materialized after the brain is registered and its box made usable, and the
        // event goes out last so listeners see a fully materialized brain.
        SingletonMono<Chronos>.instance.Subscribe(this);
        bbox?.setUsable(true);
        TinyFacebook.sub(this);


        foreach (KappaBase capacity in GetCapacities()) {
            capacity.materialize();
        }

        Singleton<MessageBroker>.instance.Publish(this, new BrainMaterializationEvent(this));
    }

    protected override void reactDematerialize() {
        base.reactDematerialize();

        // Stops the ephemeral object if optInEphemeral created one.
        ephemeral?.stop();
        foreach (KappaBase capacity in GetCapacities()) {
            capacity.dematerialize();
        }

        bbox?.setUsable(false);
        SingletonMono<Chronos>.instance.Unsubscribe(this);
        _checker?.clean();

        // Kappas are reset after being dematerialized and before the event is published.
        ResetState();


        Singleton<MessageBroker>.instance.Publish(this, new BrainDematerializationEvent(this));
    }

    public void ResetState() {
        foreach (KappaBase capacity in GetCapacities()) {
            capacity.OnBrainResetState();
        }
    }

    /// <summary>
    /// True when any crawler kappa reports crawling, otherwise the base answer is used; before
    /// build the lookup returns null and the result is false without asking the base.
    /// </summary>
    public override bool isCrawling() {
        ReadOnlyCollection<iStreamCrawler> crawlers = GetCapacitiesOfType<iStreamCrawler>();
        if (crawlers == null) {
            return false;
        }

        foreach (iStreamCrawler c in crawlers) {
            if (c.isCrawling()) {
                return true;
            }
        }

        return base.isCrawling();
    }

    /// <summary>
    /// Creates the EphemeralObject once and reuses it; later calls only flag it again with the new
    /// time.
    /// </summary>
    public void optInEphemeral(float time = 1f) {
        if (ephemeral == null) {
            ephemeral = new EphemeralObject(this);
        }

        ephemeral.flagEphemeral(time);
    }

    /// <summary>
    /// Adds a kappa after build and runs the same three init passes on it alone; with startActive
    /// false it is inserted active and then moved out of the active range.
    /// </summary>
    public void Add(KappaBase kappa, bool startActive = true) {
        AddToCollections(kappa);

        kappa?.EarlyInit();
        kappa?.Init(this);
        kappa?.LateInit();

        if (!startActive) {
            SetKappaInactive(kappa);
        }
    }

    private void AddToCollections(KappaBase kappa) {
        // Null and already-present kappas are ignored, so a kappa is never listed twice.
        if (kappa == null || kappas.Contains(kappa)) {
            return;
        }

        // Inserting at index 0 and growing the count keeps the active range contiguous: the new
        // kappa lands inside it, and every earlier entry shifts by one, so inactive ones stay past
        // the boundary.
        kappas.Insert(0, kappa);
        kappasNumActive++;
        kappasOrderedByType.Add(kappa.GetType(), kappa);
        // Only families already cached are updated; families requested later are built from kappas
        // anyway.
        AddKappaToFamilies(kappa);
    }

    private void AddKappaToFamilies(KappaBase kappa) {
        foreach (KeyValuePair<Type, System.Collections.IList> entry in kappasOrderedByFamily) {
            if (entry.Key.IsAssignableFrom(kappa.GetType())) {
                entry.Value.Add(kappa);
            }
        }
    }

    public void Remove(KappaBase kappa) {
        RemoveFromCollections(kappa);

        kappa?.OnBrainDestroy();
    }

    private void RemoveFromCollections(KappaBase kappa) {
        if (kappa == null || !kappas.Contains(kappa)) {
            return;
        }

        // Moving the kappa past the active boundary first means List.Remove only shifts inactive
        // entries, so kappasNumActive stays correct.
        SetKappaInactive(kappa);

        kappas.Remove(kappa);
        kappasOrderedByType.Remove(kappa.GetType());
        RemoveKappaFromFamilies(kappa);
    }

    private void RemoveKappaFromFamilies(KappaBase kappa) {
        foreach (KeyValuePair<Type, System.Collections.IList> entry in kappasOrderedByFamily) {
            if (entry.Key.IsAssignableFrom(kappa.GetType())) {
                entry.Value.Remove(kappa);
            }
        }
    }

    /// <summary>
    /// Swaps the kappa with the first inactive slot and grows the active range; e.g. [A,B,C,D] with
    /// 2 active, activating D swaps indices 2 and 3, giving [A,B,D,C] with 3 active. Unknown or
    /// already active kappas are ignored.
    /// </summary>
    internal void SetKappaActive(KappaBase kappa) {
        int index = kappas.IndexOf(kappa);

        if (index < 0 || index < kappasNumActive) {
            return;
        }

        //switch places
        KappaBase temp = kappas[kappasNumActive];
        kappas[kappasNumActive] = kappas[index];
        kappas[index] = temp;

        kappasNumActive += 1;
    }

    /// <summary>
    /// Shrinks the active range and swaps the kappa into the slot just freed; e.g. [A,B,D,C] with 3
    /// active, deactivating A gives 2 active and [D,B,A,C], so the update order of active kappas
    /// can change.
    /// </summary>
    internal void SetKappaInactive(KappaBase kappa) {
        int index = kappas.IndexOf(kappa);

        if (index < 0 || index >= kappasNumActive) {
            return;
        }

        kappasNumActive -= 1;

        //switch places
        KappaBase temp = kappas[kappasNumActive];
        kappas[kappasNumActive] = kappas[index];
        kappas[index] = temp;
    }

    // ---- IChronide ----
    float timeScale = 1;

    /// <summary>
    /// Stores the scale, applies it to the appearance speed and forwards it with the variation rate
    /// to every IKappaChronide kappa.
    /// </summary>
    void IChronide.SetTimeScale(float value, float variationRate = 0) {
        timeScale = value;
        Appearance.SetSpeed(value);

        foreach (var chronide in GetCapacitiesOfType<IKappaChronide>()) {
            chronide.SetTimeScale(value, variationRate);
        }
    }

    public void spawnAtSafe(Vector2 coord) {
        spawnAt(coord);
        // Only acts if the brain has a submergence kappa.
        GetCapacityOfType<KappaSubmergenceInfo>()?.ExitFluid();
    }

    public void spawnOnGround() {
        var collInfo = GetCapacityOfType<KappaCollisionInfo>();
        // Needs a KappaCollisionInfo kappa for the ground mask.
        spawnAt(TinyLevelDesignTools.getGroundPosition(transform, collInfo.GetGroundDetectionMask()));
    }

    protected override void update() {
        base.update();
        // Scaled delta; e.g. a deltaTime of 0.02 with timeScale 0.5 gives kappas 0.01.
        float dt = Time.deltaTime * timeScale;

        // Walks only the active range; disabled components inside it are skipped but keep their
        // place.
        for (int i = 0; i < kappasNumActive; i++) {
            if (kappas[i].enabled) {
                kappas[i].updateKappa(dt);
            }
        }

        _checker?.updateTriggers();
        Appearance?.Update();
    }

    protected override void updatefixed() {
        base.updatefixed();
        float fdt = Time.fixedDeltaTime * timeScale;

        for (int i = 0; i < kappasNumActive; i++) {
            if (kappas[i].enabled) {
                kappas[i].updateFixedKappa(fdt);
            }
        }

        _checker?.updateTriggersFixed();
    }

    bool ITriggerArea.inArea(BoundingBox other) {
        // An area only counts while its box is usable, which materialize turns on and
        // dematerialize turns off.
        return ((ITriggerArea) this).IsUsable() && bbox.overlaps(other);
    }

    bool ITriggerArea.IsUsable() {
        return bbox?.isUsable() ?? false;
    }

    // --- Capacities ---

    public ReadOnlyCollection<KappaBase> GetCapacities() {
        return GetCapacitiesOfType<KappaBase>();
    }

    /// <summary>
    /// Returns null before build. On the first request for T, matching kappas are copied from
    /// kappas in their current order and cached under typeof(T); later adds and removes update the
    /// list but activation does not, so inactive kappas stay in it.
    /// </summary>
    public ReadOnlyCollection<T> GetCapacitiesOfType<T>() where T : class {
        if (kappasOrderedByFamily == null) {
            return null;
        }

        if (!kappasOrderedByFamily.TryGetValue(typeof(T), out System.Collections.IList family)) {
            family = FetchCapacitiesOfType<T>();
            kappasOrderedByFamily.Add(typeof(T), family);
        }

        // The cast holds because the list stored under typeof(T) was created as an AltList<T>.
        return ((AltList<T>) family).ReadOnlyWrapper;
    }

    private AltList<T> FetchCapacitiesOfType<T>() where T : class {
        return new AltList<T>(kappas.OfType<T>().ToList());
    }

    public bool HasCapacityOfType(Type type) {
        return GetCapacityOfType(type) != null;
    }

    public bool HasCapacityOfType<T>() where T : KappaBase {
        return GetCapacityOfType<T>() != null;
    }

    /// <summary>
    /// Matches the exact runtime type only, unlike HasCapacityOfType, which also accepts subclasses
    /// and interfaces.
    /// </summary>
    public bool HasConcreteCapacityOfType<T>() where T : KappaBase {
        return kappasOrderedByType.ContainsKey(typeof(T));
    }

    /// <summary>
    /// Returns the first kappa assignable to the type in GetCapacities order, active or not, or
    /// null.
    /// </summary>
    public KappaBase GetCapacityOfType(Type type) {
        foreach (var capacity in GetCapacities()) {
            if (type.IsAssignableFrom(capacity.GetType())) {
                return capacity;
            }
        }

        return null;
    }

    public T GetCapacityOfType<T>() where T : KappaBase {
        foreach (var capacity in GetCapacities()) {
            if (capacity is T found) {
                return found;
            }
        }

        return null;
    }

    public T GetConcreteCapacityOfType<T>() where T : KappaBase {
        if (!kappasOrderedByType.TryGetValue(typeof(T), out KappaBase capacity)) {
            return null;
        }

        return (T) capacity;
    }

    /// <summary>
    /// ISelectableCallback kappas are notified only when the flag actually changes.
    /// </summary>
    public void SetSelectable(bool value) {
        if (selectable != value) {
            selectable = value;
            foreach (ISelectableCallback capacity in GetCapacitiesOfType<ISelectableCallback>()) {
                if (selectable) {
                    capacity.OnBecameSelectable();
                } else {
                    capacity.OnBecameUnselectable();
                }
            }
        }
    }

    /// <summary>
    /// Selectable only when materialized, flagged selectable and every ISelectable kappa agrees;
    /// any single refusal vetoes selection.
    /// </summary>
    public bool IsSelectable() {
        if (!isMaterialized()) {
            return false;
        }

        if (!selectable) {
            return false;
        }

        foreach (ISelectable capacity in GetCapacitiesOfType<ISelectable>()) {
            if (!capacity.IsSelectable()) {
                return false;
            }
        }

        return true;
    }

    // ISelectable capabilities
    void ISelectable.onSelected() {
        // The flag is set before kappas are told, and the virtual hook runs after them.
        selected = true;
        foreach (ISelectable capacity in GetCapacitiesOfType<ISelectable>()) {
            capacity.onSelected();
        }

        OnSelected();
    }

    protected virtual void OnSelected() {
    }

    void ISelectable.onUnselected() {
        selected = false;
        foreach (ISelectable capacity in GetCapacitiesOfType<ISelectable>()) {
            capacity.onUnselected();
        }

        OnUnselected();
    }

    protected virtual void OnUnselected() {
    }

    bool ISelectableControllable.canTransfertSelection() {
        return true;
    }

    public bool isSelected() {
        return selected;
    }

    /// <summary>
    /// Offers the event to kappas in turn; the first one that returns true consumes it and the rest
    /// are not called.
    /// </summary>
    bool ISelectableDpad.onDPad(InputDPad evt, bool status) {
        foreach (ISelectableDpad capacity in GetCapacitiesOfType<ISelectableDpad>()) {
            if (capacity.onDPad(evt, status)) {
                return true;
            }
        }

        return false;
    }

    bool ISelectableButton.onButton(InputButtons type, bool state) {
        foreach (ISelectableButton capacity in GetCapacitiesOfType<ISelectableButton>()) {
            if (capacity.onButton(type, state)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stick values reach every joystick kappa; nothing consumes them.
    /// </summary>
    void ISelectableJoy.onJoyLeft(Vector2 value) {
        foreach (ISelectableJoy capacity in GetCapacitiesOfType<ISelectableJoy>()) {
            capacity.onJoyLeft(value);
        }
    }
    
    /// <summary>
    /// Feeds a movement vector through the same path as the left stick.
    /// </summary>
    public void injectMovement(Vector2 move) {
        ((ISelectableJoy)this).onJoyLeft(move);
    }

    void ISelectableJoy.onJoyRight(Vector2 value) {
        foreach (ISelectableJoy capacity in GetCapacitiesOfType<ISelectableJoy>()) {
            capacity.onJoyRight(value);
        }
    }

    void ISelectableTrigger.onTrigLeft(float value) {
        foreach (ISelectableTrigger capacity in GetCapacitiesOfType<ISelectableTrigger>()) {
            capacity.onTrigLeft(value);
        }
    }

    void ISelectableTrigger.onTrigRight(float value) {
        foreach (ISelectableTrigger capacity in GetCapacitiesOfType<ISelectableTrigger>()) {
            capacity.onTrigRight(value);
        }
    }

    // --- Strings ---

    public override string stringifyOneLiner() {
        string summary = base.stringifyOneLiner();
        summary += stringifyFormatStatus(selectable, "selectable");
        summary += stringifyFormatStatus(selected, "selected");
        if (ephemeral != null) {
            summary += " eph:" + ephemeral.stringify();
        }

        return summary;
    }

    public override string stringify() {
        // The header counts all kappas, while the listing skips null and frozen ones.
        string summary = base.stringify();
        if (kappas != null) {
            summary += $"\n[KAPPAS] actives (total x{kappas.Count})";
        }

        ReadOnlyCollection<KappaBase> actionKappas = GetCapacities();
        if (actionKappas != null) {
            foreach (var kappa in actionKappas) {
                if (kappa == null) {
                    continue;
                }

                if (kappa.isFreezed()) {
                    continue;
                }

                summary += "\n";
                summary += kappa.stringify();
            }
        }

        return summary;
    }
}

/// <summary>
/// LockUntil puts the controller into MastaLocked and restores the previously saved state once the
/// predicate holds; LockUntilAnimationIsOver uses an animation's exit callback to end that wait.
/// </summary>
public static class BrainBaseExtensions {
    public static void LockUntilAnimationIsOver(this BrainBase brain, string triggerId, string animState, int layerId,
        Action onCompletion) {
        // Captured by both lambdas: the animation callback clears it and the lock's predicate
        // reads it.
        var locked = true;
        brain.LockUntil(() => !locked);
        brain.Appearance.playTriggerAnimationAndCbkOnExit(triggerId, animState, layerId, () => {
            locked = false;
            onCompletion?.Invoke();
        });
    }

    public static void LockUntil(this BrainBase brain, Func<bool> predicate) {
        LockBrainUntil(brain, predicate).Forget();
    }

    /// <summary>
    /// The predicate is polled each Update; if the brain is destroyed first, the token cancels the
    /// wait and the saved state is not restored. Uses slot 2, the same slot as the public
    /// SaveCurrentState and GoBackToSavedState.
    /// </summary>
    private static async UniTaskVoid LockBrainUntil(BrainBase brain, Func<bool> predicate) {
        brain.controller.SaveCurrentState();
        brain.controller.SetState<MastaLocked>();
        await UniTask.WaitUntil(predicate, PlayerLoopTiming.Update, brain.GetCancellationTokenOnDestroy());
        brain.controller.GoBackToSavedState();
    }
}

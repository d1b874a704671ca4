/*
 * Lets scripted scenes drive up to three spawned helper tinies (slots A, B and C) and the player's
 * tiny by turning slot-based calls into go-to, teleport and color orders and into direct animator
 * writes. Create1Merlie runs a slot's spawner and, inside the spawner's completion callback,
 * caches the spawned object's BrainBase in that slot's field. The slot-keyed methods read that
 * cached field. Player calls go through the serialized BrainSelector instead of a cached brain.
 * Move, teleport and color requests wrap a brain in a by-reference BrainSelector and execute a
 * newly built order, while animation, flip and capacity calls reach the brain's Appearance or
 * capacities directly.
 */
using static FmodWrapper;
using System;
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

/// <summary>
/// Drives up to three helper lanravex (A, B, C) plus the player's tiny for scripted scenes. Each
/// merlie brain is only known after its spawner callback has run, so calls made before
/// Create1Merlie completes reach a null brain.
/// </summary>
public class LanravexSpawnerTool : TiniesAtom
{
    /// <summary>
    /// Only the HardLock getter writes this field, so its serialized value shows the result of the
    /// last read rather than a setting chosen in the inspector.
    /// </summary>
    [SerializeField]
    private bool isHardlock;
    public bool HardLock
    {
        get
        {
            // Recomputed on every read: the tool counts as hard-locked exactly when
            // TiniesVillageObject.IsVillageCarePresent is false.
            isHardlock = !TiniesVillageObject.IsVillageCarePresent;
            return isHardlock;
        }
    }
    
    [Header("Lanravex to spawn")]
    [Tooltip("Selector to get player's tiny")]
    [SerializeField] private BrainSelector brainGetter;
    public BrainSelector BrainGetter { get { return brainGetter; } set { brainGetter = value; } }

    /// <summary>
    /// Each spawner is write-only from outside; SpawnTiny later reads the BrainBase from its
    /// ObjGameobject and teleports it to its spawnPoint.
    /// </summary>
    [SerializeField] private TicoutSpawnObjectByIdentity merlieA_spawner;
    public TicoutSpawnObjectByIdentity MerlieA_spawner {  set { this.merlieA_spawner = value; } }
    [SerializeField] private TicoutSpawnObjectByIdentity merlieB_spawner;
    public TicoutSpawnObjectByIdentity MerlieB_spawner { set { this.merlieB_spawner = value; } }
    [SerializeField] private TicoutSpawnObjectByIdentity merlieC_spawner;
    public TicoutSpawnObjectByIdentity MerlieC_spawner { set { this.merlieC_spawner = value; } }
    /// <summary>
    /// Each field stays null until Create1Merlie's callback for that slot has run, and
    /// Despawn1Merlie does not reset it, so after a despawn the field still holds the
    /// dematerialized brain.
    /// </summary>
    private BrainBase merlieA_Brain;
    private BrainBase merlieB_Brain;
    private BrainBase merlieC_Brain;

    /// <summary>
    /// Start a new routine which :
    /// - make the merlie goto to a given destination and wait upon arrival then add a little delay
    /// - Apply a teleportation with intent of get merlie at final destination with a particular rotation
    /// </summary>
    /// <param name="merlieToMove"></param>
    /// <param name="destination"></param>
    /// <param name="orientation"></param>
    public Coroutine Move1MerlieThenRotate(MerlieToCreate merlieToMove, Transform destination, TicoutOrder.Flip orientation)
    {
        // As in the other slot switches below, any value other than A, B or C falls back to slot
        // A.
        switch (merlieToMove)
        {
            case MerlieToCreate.A:
                // The brain is read when the routine starts, so a later Create1Merlie on the same
                // slot does not redirect a routine that is already running.
                return StartCoroutine(MoveMerlieThenRotate_routine(merlieA_Brain, destination, orientation));

            case MerlieToCreate.B:
                return StartCoroutine(MoveMerlieThenRotate_routine(merlieB_Brain, destination, orientation));

            case MerlieToCreate.C:
                return StartCoroutine(MoveMerlieThenRotate_routine(merlieC_Brain, destination, orientation));

            default:
                return StartCoroutine(MoveMerlieThenRotate_routine(merlieA_Brain, destination, orientation));
        }
    }

    /// <summary>
    /// Issues the go-to order, waits a fixed 0.75 s of scaled time without checking arrival, then
    /// teleports to the same destination with resetState false and the forced flip, so the tiny
    /// ends exactly on the destination facing the given way even if the walk is unfinished.
    /// </summary>
    private IEnumerator MoveMerlieThenRotate_routine(BrainBase merlieToMove, Transform destination, TicoutOrder.Flip orientation)
    {
        MoveTinyToPos(merlieToMove, destination);
        yield return new WaitForSeconds(.75f);
        TeleportTinyToPos(merlieToMove, destination, resetState: false, overrideFlip: true, flip: orientation);
    }

    /// <summary>
    /// Start Merlie creation that contains default
    /// </summary>
    public void Create1Merlie(MerlieCreatorTemplate creation, Action onCreated)
    {
        // Nothing is assigned when this returns; the brain is cached only when the spawner invokes
        // the callback. onCreated is invoked with no null check right after the brain is cached
        // and teleported, so it must be non-null, and code it runs already sees the slot's brain.
        switch (creation.merlie)
        {
            case MerlieToCreate.A:
                merlieA_spawner.Execute(() =>
                {
                    // resetState is always true on spawn, unlike the scripted teleports in this
                    // class, which pass false.
                    merlieA_Brain = SpawnTiny(merlieA_spawner, true, creation.overrideFlip, creation.flip, creation.animToPlay);
                    onCreated.Invoke();
                });
                break;

            case MerlieToCreate.B:
                merlieB_spawner.Execute(() =>
                {
                    merlieB_Brain = SpawnTiny(merlieB_spawner, true, creation.overrideFlip, creation.flip, creation.animToPlay);
                    onCreated.Invoke();
                });
                break;

            case MerlieToCreate.C:
                merlieC_spawner.Execute(() =>
                {
                    merlieC_Brain = SpawnTiny(merlieC_spawner, true, creation.overrideFlip, creation.flip, creation.animToPlay);
                    onCreated.Invoke();
                });
                break;
            default:
                // An unknown slot value spawns through spawner A and overwrites merlieA_Brain.
                merlieA_spawner.Execute(() =>
                {
                    merlieA_Brain = SpawnTiny(merlieA_spawner, true, creation.overrideFlip, creation.flip, creation.animToPlay);
                    onCreated.Invoke();
                });
                break;
        }
        
    }

    /// <summary>
    /// Unlike the other slot switches, this one has no default, so a value other than A, B or C
    /// despawns nothing.
    /// </summary>
    public void Despawn1Merlie(MerlieToCreate merlieToDespawn)
    {
        switch(merlieToDespawn)
        {
            case MerlieToCreate.A:
                DespawnTiny(merlieA_Brain);
                break;

            case MerlieToCreate.B:
                DespawnTiny(merlieB_Brain);
                break;

            case MerlieToCreate.C:
                DespawnTiny(merlieC_Brain);
                break;
        }
    }

    /// <summary>
    /// Move the desired Merlie to the given destination
    /// </summary>
    public void Move1Merlie(MerlieToCreate merlieToMove, Transform destination)
    {
        switch (merlieToMove)
        {
            case MerlieToCreate.A:
                MoveTinyToPos(merlieA_Brain, destination);
                break;

            case MerlieToCreate.B:
                MoveTinyToPos(merlieB_Brain, destination);
                break;

            case MerlieToCreate.C:
                MoveTinyToPos(merlieC_Brain, destination);
                break;

            default:
                MoveTinyToPos(merlieA_Brain, destination);
                break;
        }
    }

    /// <summary>
    /// Takes any brain directly, for example one obtained from a selector, bypassing the slot
    /// fields.
    /// </summary>
    public void Move1Merlie(BrainBase merlieToMove, Transform destination)
    {
        MoveTinyToPos(merlieToMove, destination);
    }

    /// <summary>
    /// Instantly teleport the desired Merlie to the given destination
    /// </summary>
    public void Teleport1Merlie(BrainBase merlieToTeleport, Transform destination, TicoutOrder.Flip orientation = TicoutOrder.Flip.Right)
    {
        // Always keeps the tiny's state and forces the flip; callers that omit orientation get
        // Flip.Right.
        TeleportTinyToPos(merlieToTeleport, destination, resetState: false, overrideFlip: true, flip: orientation);
    }

    /// <summary>
    /// Rotates only the animator's transform, the visual child, not the brain's root, so the
    /// position and movement orders are unaffected. It dereferences the slot's brain with no null
    /// check, so the slot must already be created.
    /// </summary>
    public void Set1MerlieRotation(MerlieToCreate merlieToMove, Vector3 eulerAngles)
    {
        Transform animatedObject;
        switch (merlieToMove)
        {
            case MerlieToCreate.A:
                animatedObject = merlieA_Brain.Appearance.getAnimator().transform;
                break;

            case MerlieToCreate.B:
                animatedObject = merlieB_Brain.Appearance.getAnimator().transform;
                break;

            case MerlieToCreate.C:
                animatedObject = merlieC_Brain.Appearance.getAnimator().transform;
                break;

            default:
                animatedObject = merlieA_Brain.Appearance.getAnimator().transform;
                break;
        }
        // Transform.transform returns the same Transform, so this sets the local Euler angles of
        // the animator object itself.
        animatedObject.transform.localEulerAngles = eulerAngles;
    }

    /// <summary>
    /// Animate a particular Merlie
    /// </summary>
    /// <param name="animation"></param>
    public void Animate1Merlie(MerlieToCreate merlieToAnimate, string animation)
    {
        // Sets an animator trigger; the helper's null-conditional skips a slot whose brain field
        // is still null.
        switch (merlieToAnimate)
        {
            case MerlieToCreate.A:
                AnimateTinyTrigger(merlieA_Brain, animation);
                break;

            case MerlieToCreate.B:
                AnimateTinyTrigger(merlieB_Brain, animation);
                break;

            case MerlieToCreate.C:
                AnimateTinyTrigger(merlieC_Brain, animation);
                break;

            default:
                AnimateTinyTrigger(merlieA_Brain, animation);
                break;
        }
    }

    /// <summary>
    /// The bool, int and float overloads are chosen by the type of value and each forwards to the
    /// matching AnimateTiny helper, so the parameter type must match the one declared in the
    /// animator.
    /// </summary>
    public void Animate1Merlie(MerlieToCreate merlieToAnimate, string animation, bool value)
    {
        switch (merlieToAnimate)
        {
            case MerlieToCreate.A:
                AnimateTinyBool(merlieA_Brain, animation, value);
                break;

            case MerlieToCreate.B:
                AnimateTinyBool(merlieB_Brain, animation, value);
                break;

            case MerlieToCreate.C:
                AnimateTinyBool(merlieC_Brain, animation, value);
                break;

            default:
                AnimateTinyBool(merlieA_Brain, animation, value);
                break;
        }
    }

    public void Animate1Merlie(MerlieToCreate merlieToAnimate, string animation, int value)
    {
        switch (merlieToAnimate)
        {
            case MerlieToCreate.A:
                AnimateTinyInt(merlieA_Brain, animation, value);
                break;

            case MerlieToCreate.B:
                AnimateTinyInt(merlieB_Brain, animation, value);
                break;

            case MerlieToCreate.C:
                AnimateTinyInt(merlieC_Brain, animation, value);
                break;

            default:
                AnimateTinyInt(merlieA_Brain, animation, value);
                break;
        }
    }

    public void Animate1Merlie(MerlieToCreate merlieToAnimate, string animation, float value)
    {
        switch (merlieToAnimate)
        {
            case MerlieToCreate.A:
                AnimateTinyFloat(merlieA_Brain, animation, value);
                break;

            case MerlieToCreate.B:
                AnimateTinyFloat(merlieB_Brain, animation, value);
                break;

            case MerlieToCreate.C:
                AnimateTinyFloat(merlieC_Brain, animation, value);
                break;

            default:
                AnimateTinyFloat(merlieA_Brain, animation, value);
                break;
        }
    }

    /// <summary>
    /// Change the direction of the gaze of the desired merlie
    /// </summary>
    public void Flip1Merlie(MerlieToCreate merlieToAnimate, bool flip)
    {
        // Calls Appearance directly with no null check, unlike the animation overloads above.
        switch (merlieToAnimate)
        {
            case MerlieToCreate.A:
                merlieA_Brain.Appearance.FlipVisual(flip);
                break;

            case MerlieToCreate.B:
                merlieB_Brain.Appearance.FlipVisual(flip);
                break;

            case MerlieToCreate.C:
                merlieC_Brain.Appearance.FlipVisual(flip);
                break;

            default:
                merlieA_Brain.Appearance.FlipVisual(flip);
                break;
        }
    }

    /// <summary>
    /// Selected the color of the given Merlie
    /// </summary>
    public void Colorize1Merlie(MerlieToCreate merlieToColorize, Color color)
    {
        // Coloring is an order executed through a by-reference BrainSelector, not a direct
        // Appearance call.
        switch (merlieToColorize)
        {
            case MerlieToCreate.A:
                ColorizeTiny(merlieA_Brain, color);
                break;

            case MerlieToCreate.B:
                ColorizeTiny(merlieB_Brain, color);
                break;

            case MerlieToCreate.C:
                ColorizeTiny(merlieC_Brain, color);
                break;

            default:
                ColorizeTiny(merlieA_Brain, color);
                break;
        }
    }

    public void DirtyMerlie(MerlieToCreate merlie)
    {
        switch (merlie)
        {
            case MerlieToCreate.A:
                // Only this case checks the brain first, using Unity's implicit bool conversion,
                // which also treats a destroyed object as null, and it logs "brain not ready"
                // instead of throwing.
                if (merlieA_Brain)
                    merlieA_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().GetDirty();
                else
                    Debug.Log("brain not ready");
                break;

            case MerlieToCreate.B:
                // The capacity returned by GetConcreteCapacityOfType is used without a null check
                // here and in CleanMerlie, ExpressPhyla and StopExpressPhyla.
                merlieB_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().GetDirty();
                break;

            case MerlieToCreate.C:
                merlieC_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().GetDirty();
                break;

            default:
                merlieA_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().GetDirty();
                break;
        }
    }

    public void CleanMerlie(MerlieToCreate merlie)
    {
        switch (merlie)
        {
            case MerlieToCreate.A:
                // CleanUp on the same KappaDirtyMelasse capacity is the counterpart of GetDirty in
                // DirtyMerlie.
                merlieA_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().CleanUp();
                break;

            case MerlieToCreate.B:
                merlieB_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().CleanUp();
                break;

            case MerlieToCreate.C:
                merlieC_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().CleanUp();
                break;

            default:
                merlieA_Brain.GetConcreteCapacityOfType<KappaDirtyMelasse>().CleanUp();
                break;
        }
    }

    /// <summary>
    /// Make express iconisation of a phyla
    /// </summary>
    /// <param name="merlie"></param>
    /// <param name="phyla"></param>
    /// <param name="duration"></param>
    public void ExpressPhyla(MerlieToCreate merlie, PhylaBubble phyla, float duration = 0)
    {
        switch (merlie)
        {
            case MerlieToCreate.A:
                // The capacity receives phyla.Clone() rather than the caller's PhylaBubble
                // instance, and duration is forwarded unchanged, with 0 as the default.
                merlieA_Brain.GetConcreteCapacityOfType<KappaToExpress>().Express(phyla.Clone(), duration);
                break;

            case MerlieToCreate.B:
                merlieB_Brain.GetConcreteCapacityOfType<KappaToExpress>().Express(phyla.Clone(), duration);
                break;

            case MerlieToCreate.C:
                merlieC_Brain.GetConcreteCapacityOfType<KappaToExpress>().Express(phyla.Clone(), duration);
                break;

            default:
                merlieA_Brain.GetConcreteCapacityOfType<KappaToExpress>().Express(phyla.Clone(), duration);
                break;
        }
    }
    public void StopExpressPhyla(MerlieToCreate merlie)
    {
        switch (merlie)
        {
            case MerlieToCreate.A:
                // Stop acts on the same KappaToExpress capacity that ExpressPhyla used for this
                // slot.
                merlieA_Brain.GetConcreteCapacityOfType<KappaToExpress>().Stop();
                break;

            case MerlieToCreate.B:
                merlieB_Brain.GetConcreteCapacityOfType<KappaToExpress>().Stop();
                break;

            case MerlieToCreate.C:
                merlieC_Brain.GetConcreteCapacityOfType<KappaToExpress>().Stop();
                break;

            default:
                merlieA_Brain.GetConcreteCapacityOfType<KappaToExpress>().Stop();
                break;
        }
    }

    /// <summary>
    /// Start a new routine which :
    /// - make the player's merlie goto to a given destination and wait upon arrival then add a little delay
    /// - Apply a teleportation with intent of get player's merlie at final destination with a particular rotation
    /// </summary>
    public Coroutine MovePlayerMerlieThenRotate(Transform playerStartActPos, TicoutOrder.Flip orientation = TicoutOrder.Flip.Right, float delayBeforeAnim = .75f)
    {
        // Returns the Coroutine so a scene script can yield on it and continue only after the
        // final teleport.
        return StartCoroutine(MovePlayerThenRotate_routine(playerStartActPos, orientation, delayBeforeAnim));
    }

    private IEnumerator MovePlayerThenRotate_routine(Transform playerStartActPos, TicoutOrder.Flip orientation, float delayBeforeAnim = .75f)
    {
        // The player's tiny is addressed through the selector, so the player's current brain is
        // resolved at order time rather than cached. The delay works like the 0.75 s snap used for
        // the lanravex but can be configured.
        MoveTinyToPos(brainGetter, playerStartActPos);
        yield return new WaitForSeconds(delayBeforeAnim);
        // Passes the same selector again, so the brain is resolved a second time after the delay.
        TeleportTinyToPos(brainGetter, playerStartActPos, resetState: false, overrideFlip: true, flip: orientation);
    }

    /// <summary>
    /// Move the player to the given destination
    /// </summary>
    public void MovePlayerMerlie(Transform destination)
    {
        // No delay and no snap: the player only receives a go-to order.
        MoveTinyToPos(brainGetter, destination);
    }

    /// <summary>
    /// Instantly teleport the player to the given destination
    /// </summary>
    public void TeleportPlayerMerlie(Transform destination, TicoutOrder.Flip orientation = TicoutOrder.Flip.Right)
    {
        // Like Teleport1Merlie, this keeps state and forces the flip, defaulting to Flip.Right.
        TeleportTinyToPos(brainGetter, destination, resetState: false, overrideFlip: true, flip: orientation);
    }

    /// <summary>
    /// Animate the player
    /// </summary>
    /// <param name="paramName"></param>
    /// <param name="paramValue"></param>
    public void AnimatePlayerMerlieBool(string paramName, bool paramValue)
    {
        // Get() is called on every animation call. A null result is skipped by the helper's
        // null-conditional.
        AnimateTinyBool(brainGetter.Get(), paramName, paramValue);
    }

    public void AnimatePlayerMerlieTrigger(string paramName)
    {
        AnimateTinyTrigger(brainGetter.Get(), paramName);
    }

    public void AnimatePlayerMerlieFloat(string paramName, float paramValue)
    {
        AnimateTinyFloat(brainGetter.Get(), paramName, paramValue);
    }

    public void AnimatePlayerMerlieInt(string paramName, int paramValue)
    {
        AnimateTinyInt(brainGetter.Get(), paramName, paramValue);
    }

    /// <summary>
    /// Make express iconisation on the player
    /// </summary>
    public void ExpressPhylaOnPlayer(PhylaBubble phyla, float duration)
    {
        // The null-conditional skips the call when the capacity lookup returns null, but the brain
        // returned by Get() is used without a check.
        brainGetter.Get().GetConcreteCapacityOfType<KappaToExpress>()?.Express(phyla.Clone(), duration);
    }
    public void StopExpressPhylaOnPlayer()
    {
        brainGetter.Get().GetConcreteCapacityOfType<KappaToExpress>()?.Stop();
    }

    /// <summary>
    /// Brain lookup, placement and optional animation happen in that order. For example, with
    /// animToPlay "" the Length test is 0 and no animator write occurs, while with a non-empty name
    /// that bool parameter is set to true. A null animToPlay would throw on Length, which is why
    /// the template defaults to "".
    /// </summary>
    private BrainBase SpawnTiny(TicoutSpawnObjectByIdentity spawner, bool resetState, bool overrideFlip, TicoutOrder.Flip flip, string animToPlay = "")
    {
        BrainBase brain = spawner.ObjGameobject.GetComponent<BrainBase>();
        TeleportTinyToPos(brain, spawner.spawnPoint, resetState, overrideFlip, flip);
        if (animToPlay.Length > 0)
        {
            AnimateTinyBool(brain, animToPlay, true);
        }
        return brain;
    }

    private void DespawnTiny(BrainBase brain)
    {
        // No null check, so despawning a slot that was never created throws.
        brain.dematerialize();
    }

    private void TeleportTinyToPos(BrainBase brainToOrder, Transform destination, bool resetState, bool overrideFlip, TicoutOrder.Flip flip)
    {
        // A by-reference selector lets BrainBase callers share the selector-based order path used
        // for the player.
        BrainSelector brainSelector = new BrainSelector { selector = BrainSelector.SelectorType.ByReference, reference = brainToOrder };
        TeleportTinyToPos(brainSelector, destination, resetState, overrideFlip, flip);
    }

    private void TeleportTinyToPos(BrainSelector brainToOrder, Transform destination, bool resetState, bool overrideFlip, TicoutOrder.Flip flip)
    {
        // The order is built and executed on the spot and no reference to it is kept, so it cannot
        // be cancelled from here.
        new TicoutOrderToTeleport
        {
            brainToOrder = brainToOrder,
            destination = destination,
            resetState = resetState,
            overrideFlip = overrideFlip,
            flip = flip,
        }
        .Execute();
    }

    private void MoveTinyToPos(BrainBase brainToOrder, Transform destination)
    {
        // Wraps the brain the same way as the teleport overload so that slot brains and the player
        // selector reach the same order code.
        BrainSelector brainSelector = new BrainSelector { selector = BrainSelector.SelectorType.ByReference, reference = brainToOrder };
        MoveTinyToPos(brainSelector, destination);
    }

    private void MoveTinyToPos(BrainSelector brainToOrder, Transform destination)
    {
        // Execute only issues the walk; nothing here waits for arrival, which is why the
        // ThenRotate routines use a fixed delay.
        new TicoutOrderToGoTo
        {
            brainToOrder = brainToOrder,
            destination = destination,
        }
        .Execute();
    }

    private void AnimateTinyTrigger(BrainBase merlieToAnimate, string paramName)
    {
        // The null-conditional only skips a true null reference; it bypasses Unity's overloaded
        // null check, so a destroyed brain is not caught here.
        merlieToAnimate?.Appearance.SetTrigger(paramName);
    }

    private void AnimateTinyBool(BrainBase merlieToAnimate, string paramName, bool paramValue)
    {
        merlieToAnimate?.Appearance.SetBool(paramName, paramValue);
    }

    private void AnimateTinyInt(BrainBase merlieToAnimate, string paramName, int paramValue)
    {
        merlieToAnimate?.Appearance.SetInt(paramName, paramValue);
    }

    private void AnimateTinyFloat(BrainBase merlieToAnimate, string paramName, float paramValue)
    {
        merlieToAnimate?.Appearance.SetFloat(paramName, paramValue);
    }

    private void ColorizeTiny(BrainBase brainToOrder, Color color)
    {
        // Same by-reference wrapping as for move and teleport, so colors go through an order
        // instead of touching Appearance.
        BrainSelector brainSelector = new BrainSelector { selector = BrainSelector.SelectorType.ByReference, reference = brainToOrder };
        ColorizeTiny(brainSelector, color);
    }

    private void ColorizeTiny(BrainSelector brainToOrder, Color color)
    {
        new TicoutOrderToSetColor
        {
            brainToOrder = brainToOrder,
            color = color,
        }
        .Execute();
    }

    protected override bool isVerbose()
    {
        // Logging is verbose when the base class asks for it or when the care verbosity section is
        // toggled.
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    protected override string getStamp()
    {
        return "[LanravexSpawnerTool] ";
    }

    public override string stringify()
    {
        // HardLock is the negation of IsVillageCarePresent, so while that value does not change
        // between the two reads exactly one of the two lines is appended. For example, with care
        // present, only " +the Lanravex Spawner Tool is not lock" is added.
        var data = base.stringify();
        if (this.HardLock)
        {
            data = data + "\n" + " THE Lanravex Spawner Tool IS HARD LOCK";
        }
        if (TiniesVillageObject.IsVillageCarePresent)
        {
            data = data + "\n" + " +the Lanravex Spawner Tool is not lock";
        }
        return data;
    }
}

/// <summary>
/// Arguments for Create1Merlie. The defaults pick slot A, force the flip to Left and play no
/// animation, which differs from the Right default used by the teleport methods.
/// </summary>
public class MerlieCreatorTemplate
{
    public MerlieToCreate merlie;
    public bool overrideFlip;
    public TicoutOrder.Flip flip;
    public string animToPlay;

    public MerlieCreatorTemplate(MerlieToCreate merlie = MerlieToCreate.A, bool overrideFlip = true, TicoutOrder.Flip flip = TicoutOrder.Flip.Left, string animToPlay = "")
    {
        this.merlie = merlie;
        this.overrideFlip = overrideFlip;
        this.flip = flip;
        this.animToPlay = animToPlay;
    }
}

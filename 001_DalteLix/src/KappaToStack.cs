/*
 * Links entities into a vertical stack as a doubly linked chain of Entity records, and queries
 * walk that chain recursively. To join, the bottom of the joining chain is attached on top of the
 * given entity, ghosted, freed of gravity and animated into place. Once in position, on every
 * fixed step it follows the entity below, with lerped position, tilt, random wobble and
 * compression. Compression calls pass from the called entity down to the bottom. Unstack splices
 * an entity out, reconnects its neighbours and restores its physics.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class KappaToStack : KappaAction
{
    /// <summary>
    /// STATE_OFF_POSITION covers the jump onto the entity below. STATE_IN_POSITION covers following
    /// and compression.
    /// </summary>
    const int STATE_OFF_POSITION = 0;
    const int STATE_IN_POSITION = 1;

    KappaRigidbody2DProxy rigidBody;
    KappaAnimationProxy posAnimation;
    KappaTransformProxy brainTransform;

    DataFormations parameters;

    KappaEmitterBridge kappaEmitterBridge;
    /// <summary>
    /// Caches a neighbour's stacking component, visual info and transform, so the chain can be
    /// walked and followed without repeated lookups.
    /// </summary>
    class Entity
    {
        public Entity(KappaToStack kappaToStack, KappaVisualInfo visual, Transform transform) {
            this.kappaToStack = kappaToStack;
            this.visual = visual;
            this.transform = transform;
        }

        public KappaToStack kappaToStack { get; private set; }
        public KappaVisualInfo visual { get; private set; }
        public Transform transform { get; private set; }

    }
    /// <summary>
    /// A null entityUnder means this entity is the bottom or stands alone. A null entityAbove means
    /// it is the top.
    /// </summary>
    Entity entityAbove;
    Entity entityUnder;

    // ---

    override public void Init(BrainBase brain) {
        base.Init(brain);
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        posAnimation = brain.GetConcreteCapacityOfType<KappaAnimationProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
        kappaEmitterBridge = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
    }

    // ---

    public Transform GetTransform() {
        // Walks down recursively, so every member of a stack returns the bottom entity's
        // transform.
        return Stacked() ? entityUnder.kappaToStack.GetTransform() : brain.transform;
    }

    public Vector2 GetStackVelocity() {
        return GetLowest().brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().GetVelocity();
    }

    public KappaToStack GetLowest() {
        return Stacked() ? entityUnder.kappaToStack.GetLowest() : this;
    }

    public bool InPosition() {
        // Reads the state of the entity directly above the bottom one, so the bottom must have an
        // entity above it.
        return GetLowest().entityAbove.kappaToStack.state == STATE_IN_POSITION;
    }

    // ---

    public BrainBase[] GetEntitiesUnder() {
        // The list runs from the entity directly below down to the bottom and leaves this one out.
        // An unstacked entity gets an empty array.
        List<BrainBase> result = new List<BrainBase>();
        if(Stacked())
        {
            entityUnder.kappaToStack.AddItselfToListAndHandOver( result);
        }
        return result.ToArray();
    }

    void AddItselfToListAndHandOver(List<BrainBase> entities) {
        entities.Add(brain);
        if(Stacked())
        {
            entityUnder.kappaToStack.AddItselfToListAndHandOver(entities);
        }
    }

    public int UnderEntitiesCount() {
        return ComputeUnderSize(0);
    }

    int ComputeUnderSize(int size) {
        // Example: with two entities below, the count goes 0, 1, 2, and the bottom returns 2.
        return Stacked() ? entityUnder.kappaToStack.ComputeUnderSize(size += 1) : size;
    }

    public int AboveEntitiesCount() 
    {
        return ComputeAboveSize(0);
    }
    public int ComputeAboveSize(int size ) {
        return entityAbove != null ? entityAbove.kappaToStack.ComputeAboveSize(size += 1) : size;
    }

    // ---

    public void StackOn(KappaToStack entity) {
        if(entity == null)
        {
            return;
        }

        // Forwarding makes the bottom of this chain the one that attaches, so the whole chain
        // lands on top of the given entity.
        if(Stacked())
        {
            entityUnder.kappaToStack.StackOn(entity);// transmit to the next
            return;
        }
        Config(entity);
        dispatcher.Dispatch(GameplayEvents.STACK_ENTER);
    }

    void Config(KappaToStack entityUnder) {
        SetupEntities(entityUnder);
        // A new top gets order 0, and each entity below then gets one more: top 0, middle 1,
        // bottom 2.
        if(entityAbove == null)
        {
            Appearance?.SetSortingOrder(0);
        }
        this.entityUnder.kappaToStack.SetSortingOrder(Appearance.GetSortingOrger() + 1);
        // Refreshes stackingLevel for this entity and every one beneath it. This matters because
        // the former top below now becomes intermediate.
        ConfigAppearanceLevel();
        InitParameters();
        SetState(STATE_OFF_POSITION);
    }

    void SetupEntities(KappaToStack entityUnder) {
        this.entityUnder = new Entity(entityUnder, entityUnder.brain.GetConcreteCapacityOfType<KappaVisualInfo>(), entityUnder.brain.transform);
        entityUnder.entityAbove = new Entity(this, brain.GetConcreteCapacityOfType<KappaVisualInfo>(), brain.transform);
    }

    void SetSortingOrder(int value) {
        Appearance.SetSortingOrder(value);
        if (Stacked())
        {
            entityUnder.kappaToStack.SetSortingOrder(value + 1);
        }
    }

    void ConfigAppearanceLevel() {
        Appearance.SetInt("stackingLevel", GetAppearanceLevel());
        if (Stacked())
        {
            entityUnder.kappaToStack.ConfigAppearanceLevel();
        }
    }

    int GetAppearanceLevel() {
        // The bottom gets 0 even when alone. Only an entity with one below and none above gets 2.
        if (entityUnder == null)
        {
            return 0; // root
        }
        if(entityAbove == null)
        {
            return 2; // crown
        }
        return 1; // intermediate
    }

    // ---

    void InitParameters() {
        compressionProgress = compressionProgressTarget = 0.0f;
    }

    // ---

    float compressionRelativeYPos;
    float compressionSpeed;

    public void StartToCompress() {
        compressionProgressTarget = 1.0f;
        // Progress then reaches 1 in compressionDuration seconds. With a duration of 0, the float
        // division gives infinity and MoveTowards jumps straight to 1.
        compressionSpeed = 1/parameters.compressionDuration;
        compressionRelativeYPos = parameters.compressedRelativeYPos;
        if(Stacked())
        {
            entityUnder.kappaToStack.StartToCompress();
        }
    }

    public void StartToUncompress() {
        // Also drives progress to 1, but toward uncompressedRelativeYPos, and at speed 7 it takes
        // about 0.14 s.
        compressionProgressTarget = 1.0f;
        compressionSpeed = 7.0f;
        compressionRelativeYPos = parameters.uncompressedRelativeYPos;
        if(Stacked())
        {
            entityUnder.kappaToStack.StartToUncompress();
        }
    }
    public void StopToCompress() {
        // Progress returns to 0 at speed 12, about 0.08 s from 1. compressionRelativeYPos keeps
        // its last value.
        compressionProgressTarget = 0.0f;
        compressionSpeed = 12.0f;
        if(Stacked())
        {
            entityUnder.kappaToStack.StopToCompress();
        }
    }

    // ---

    public void Unstack() {
        if (Stacked())
        {
            // Must run while entityUnder is still set, because GetStackVelocity walks down to the
            // bottom through it.
            TransfertVerticalVelocity();
        }
        ConnectEntityAboveWithEntityUnder();
        entityUnder = entityAbove = null;
        // Forget starts the delayed sound without waiting for it. The int Random.Range excludes
        // 500, so the delay is 0 to 499 ms.
        HandleSoundUnstack().Forget();
        SetStackedAppearance(false);
        CancelChanges();
        dispatcher.Dispatch(GameplayEvents.STACK_EXIT);
    }

    async UniTaskVoid HandleSoundUnstack()
    {
        await UniTask.Delay(Random.Range(0,500));
        FmodWrapper.Wrapper.playEmitterSFX(kappaEmitterBridge.getEmitterContains("strong"));
    }
    
    public bool Stacked() {
        return entityUnder != null;
    }

    public bool IsRoot() {
        return !Stacked() && entityAbove != null;
    }

    void TransfertVerticalVelocity() {
        rigidBody.SetVerticalVelocity(GetStackVelocity().y);
    }

    void ConnectEntityAboveWithEntityUnder() {
        if(entityUnder == null && entityAbove == null)
        {
            return;
        }

        // This entity was the bottom, so the one above becomes unstacked and gets its gravity,
        // ghost mode, animation and rotation reset.
        if(entityUnder == null)
        {
            entityAbove.kappaToStack.entityUnder = null;
            entityAbove.kappaToStack.CancelChanges();
        }
        else if(entityAbove == null)
        {
            entityUnder.kappaToStack.entityAbove = null;
        }
        else
        {
            // Both neighbours exist and are linked directly. The entity above keeps its state and
            // starts following its new lower neighbour.
            entityUnder.kappaToStack.entityAbove = entityAbove;
            entityAbove.kappaToStack.entityUnder = entityUnder;
        }
        // Each call also refreshes every entity beneath that neighbour.
        entityAbove?.kappaToStack.ConfigAppearanceLevel();
        entityUnder?.kappaToStack.ConfigAppearanceLevel();
    }

    void CancelChanges() {
        rigidBody.SetGravityActive(true);
        rigidBody.SetGhostModeActive(false);
        posAnimation.Stop();
        brainTransform.SetRotation(0.0f, true);
        brainTransform.StopPositionLerp();
    }

    // ---

    int state;
    void SetState(int state) {
        this.state = state;
        switch (state)
        {
            case STATE_OFF_POSITION:
                // Ghost mode and no gravity let the jump animation alone carry the body onto the
                // one below.
                rigidBody.SetVelocity(Vector2.zero);
                rigidBody.SetGravityActive(false);
                rigidBody.SetGhostModeActive(true);
                ConfigureAndLaunchInitialJumpAnimation();
                break;
            case STATE_IN_POSITION:
                InitDestabilizers();
                SetStackedAppearance(true);
                entityUnder.kappaToStack.SetStackedAppearance(true);
                break;
        }
    }

    void ConfigureAndLaunchInitialJumpAnimation() {
        // Targets the lower entity's transform, offset up by the rest relativeYPos, over
        // initialJumpDuration with the balancing curves.
        PositionAnimationParameters parameters = new PositionAnimationParameters(
            entityUnder.transform,
            Vector2.up * this.parameters.relativeYPos,
            this.parameters.initialJumpDuration,
            this.parameters.horizontalCurve,
            this.parameters.verticalCurve);

        posAnimation.AnimatePosition(parameters);
    }

    void InitDestabilizers() {
        // Runs each time an entity lands, so each one draws its own arguments from the position
        // range and the speed range.
        unstablePositionPingPong = new PingPongValue(
            Random.Range(parameters.unstablePositionRange.x, parameters.unstablePositionRange.y),
            Random.Range(parameters.unstablePositionSpeedRange.x, parameters.unstablePositionSpeedRange.y));

        unstableRotationPingPong = new PingPongValue(
            Random.Range(parameters.unstableRotationRange.x, parameters.unstableRotationRange.y),
            Random.Range(parameters.unstableRotationSpeedRange.x, parameters.unstableRotationSpeedRange.y));
    }

    void SetStackedAppearance(bool value) {
        Appearance.SetBool("flying", false);
        Appearance.SetBool("stacking", value);
    }

    // ---

    public override void updateFixedKappa(float fixedDeltaTime) {
        base.updateFixedKappa(fixedDeltaTime);
        // An unstacked entity, including the bottom, does nothing here; the entities above drive
        // all stacking motion.
        if(!Stacked())
        {
            return;
        }
        switch (state)
        {
            case STATE_OFF_POSITION:
                ReachPositionInTheStack(fixedDeltaTime);
                break;
            case STATE_IN_POSITION:
                Compress(fixedDeltaTime);
                FollowMovement(fixedDeltaTime);
                break;
        }
    }

    // ---

    void ReachPositionInTheStack(float fdt) {
        // Only a finished animation moves the entity to STATE_IN_POSITION, which starts the wobble
        // and the stacked appearance; the landing sound follows.
        if(posAnimation.Done())
        {
            SetState(STATE_IN_POSITION);
            FmodWrapper.Wrapper.playEmitterSFX(kappaEmitterBridge.getEmitterByName("strong"));
        }
    }

    // ---

    void Compress(float fdt) {

        UpdateCompressionProgress(fdt);
        float compressionFactor = CompressionFactor();

        AdjustRelativeYPosAccordingTo(compressionFactor);

        // Instability and prerocketing change only while the compression target is below the rest
        // offset; otherwise they keep their last values.
        if(compressionRelativeYPos < parameters.relativeYPos)
        {
            AdjustInstabilityFactorsAccordingTo(compressionFactor);
            AdjustAppearanceTo(compressionFactor);
        }
    }
    
    // ---

    float compressionProgress;
    float compressionProgressTarget;
    void UpdateCompressionProgress(float fdt) {
        compressionProgress = Mathf.MoveTowards(compressionProgress, compressionProgressTarget, fdt * compressionSpeed);
    }

    // ---

    public float CompressionFactor() {
        return parameters.compressionCurve.Evaluate(compressionProgress);
    }

    // ---

    float relativeYPos;
    void AdjustRelativeYPosAccordingTo(float compressionFactor) {
        relativeYPos = Mathf.Lerp(parameters.relativeYPos, compressionRelativeYPos, compressionFactor);
    }

    // ---

    PingPongValue unstablePositionPingPong;
    PingPongValue unstableRotationPingPong;
    void AdjustInstabilityFactorsAccordingTo(float compressionFactor) {
        // Example: factor 0.6 gives a value factor of 0.58 and, from the step thresholds, a speed
        // factor of 7.
        float valueFactor = Mathf.Lerp(1.0f, 0.3f, compressionFactor);
        float speedFactor = ComputeFranticFactorFrom(compressionFactor);
        unstablePositionPingPong.SetValueFactor(valueFactor);
        unstablePositionPingPong.SetSpeedFactor(speedFactor);
        unstableRotationPingPong.SetValueFactor(valueFactor);
        unstableRotationPingPong.SetSpeedFactor(speedFactor);
    }

    float ComputeFranticFactorFrom(float compressionFactor) {
        if(compressionFactor <= 0.2f)
        {
            return 1.0f;
        }
        if(compressionFactor <= 0.5f)
        {
            return 4.0f;
        }
        if (compressionFactor <= 0.8f)
        {
            return 7.0f;
        }
        return 10.0f;
    }

    // ---

    void AdjustAppearanceTo(float compressionFactor) {
        // Only the top entity can show prerocketing, and only from factor 0.5 upward.
        if (entityAbove != null)
        {
            Appearance?.SetBool("prerocketing", false);
        }
        else
        {
            Appearance?.SetBool("prerocketing", compressionFactor >= 0.5f);
        }
    }

    // ---

    void FollowMovement(float fdt) {
        // The rotation is computed from the current position, before SetPosition lerps toward the
        // new spot.
        brainTransform.SetRotation(GetDesiredRotation(), true);
        brainTransform.SetPosition(GetDesiredPosition(), parameters.xLerpStrength, parameters.yLerpStrength);
        UpdateAppearance();
    }

    // ---

    Vector2 GetDesiredPosition() {
        // The target lies relativeYPos along the lower entity's up axis, plus the wobble along its
        // right axis, so it follows that entity's tilt.
        return entityUnder.transform.position
            + entityUnder.transform.up * relativeYPos
            + entityUnder.transform.right * unstablePositionPingPong.GetValue();
    }

    // ---

    float GetDesiredRotation() {
        Vector2 underVector = GetDesiredPosition() - brainTransform.GetPosition();
        float horizontalOffset = Mathf.Abs(underVector.x);

        // When the target lies right of the current position, the vector points left of up and the
        // angle is positive (counterclockwise).
        float angle = Vector2.SignedAngle(Vector2.up , Vector2.up - underVector);


        return angle
            + StackPositionDependentAdditionalAngle() * Mathf.Sign(angle) * SmoothingFactor(horizontalOffset)
            + unstableRotationPingPong.GetValue();
    }

    float StackPositionDependentAdditionalAngle() {
        // The entity directly above the bottom gets factor 0. With three below and additionalAngle
        // 4, 8 degrees are added in the tilt's direction.
        float factor = UnderEntitiesCount() - 1;
        return parameters.additionalAngle * factor;
    }

    /// <summary>
    /// Example: an offset of 0.1 gives 0.5, so the extra angle fades in as the lag grows.
    /// </summary>
    float SmoothingFactor(float horizontalOffset) {
        // return 0 to 1 smoothly from horizontal offset 0 to 0.2f
        return Mathf.Min(horizontalOffset * 5.0f, 1.0f) ;
    }

    //---

    bool UnderEntityIsFlipped() {
        // A facing of -1 means the lower entity faces left, and this one flips to match.
        return entityUnder.visual.GetFacingDirection() == -1;
    }

    void UpdateAppearance() {
        Appearance?.FlipVisual(UnderEntityIsFlipped());
        if(Stacked())
        {
            // "moving" turns on when the entity's up axis leans more than 9 degrees from world up.
            float offsetAngle = Vector2.Angle(Vector2.up, brain.transform.up);
            Appearance?.SetBool("moving", offsetAngle > 9);
        }
    }
}

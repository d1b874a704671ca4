/*
 * Drives a stack of entities from its top, with sub-states for ladders, formations, jobs, spots
 * and interactions running alongside. The stick moves whichever entity is currently lowest:
 * holding down compresses the stack and holding up releases it. Jump either hops off alone or
 * ejects from the stack, depending on compression. Each frame it freezes this entity's own
 * movement and jumping while stacked and follows changes of the lowest entity. It returns to the
 * default state when only this entity remains or the lowest is mostly submerged. Entering sets a
 * stack speed factor that leaving resets to 1.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MastaOnTopOfStackInput : MachinaStateComposite
{
	private KappaCollisionInfo collisionInfo;
	private KappaCollisionEventPublisher collisionEvent;
	private DataFormations parameters;
	private KappaToStack kappaToStack;
	private KappaToMove kappaToMove;
	private KappaToJump kappaToJump;
	private KappaToOrchestrate kappaToOrchestrate;
	private KappaToRecruit kappaToRecruit;
	private KappaToEject kappaToEject;
	private KappaToUseUmbrella kappaToUseUmbrella;

	private KappaToStack currentLowest;
	private KappaSubmergenceInfo currentLowestSubmergenceInfo;
	private KappaToMove currentLowestKappaToMove;


	public MastaOnTopOfStackInput()
	{
		AddSubState(new GrabLadderInput());
		AddSubState(new FormationInput());

		AddSubState(new JobInput());
		AddSubState(new SpotInput());

		AddSubState(new InteractionInput());
	}

	public override void OnEnter()
	{
		base.OnEnter();

		InitProvider(ref collisionInfo);
		InitPublisher(ref collisionEvent);

		InitAction(ref kappaToStack);
		InitAction(ref kappaToMove);
		InitAction(ref kappaToJump);
		InitAction(ref kappaToOrchestrate);
		InitAction(ref kappaToRecruit);
		InitAction(ref kappaToEject);
		InitAction(ref kappaToUseUmbrella);

		if (parameters == null)
		{
			KappaBalancing balance = null;
			InitProvider(ref balance);
			parameters = balance.GetChunkOfData<DataFormations>();
		}

		// The first OnNewLowestEntity call records this entity as the lowest. If others are under
		// it, UpdateMasta sees GetLowest differ on the next frame and switches to the real base.
		currentLowest = null;
		currentLowestKappaToMove = null;

		OnNewLowestEntity(kappaToStack);

		kappaToMove?.SetSpeedFactor(parameters.stackSpeedFactor);
		kappaToUseUmbrella?.CloseUmbrella();

		if (collisionEvent != null)
		{
			// Subscribed here and removed in OnExit, so ceiling hits are watched only while in
			// this state.
			collisionEvent.onCollisionEnter += OnCollisionEnter;
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		kappaToStack?.Unstack();
		kappaToMove?.SetSpeedFactor(1);
		kappaToMove?.SetInertia(0);

		if (collisionEvent != null)
		{
			collisionEvent.onCollisionEnter -= OnCollisionEnter;
		}
	}

	private void OnCollisionEnter(Collision2D collision)
	{
		if (kappaToStack == null)
		{
			return;
		}

		// Only collisions on a layer in the ceiling mask matter; for example, layer 8 is tested
		// with the bit 1 << 8 = 256.
		if (IsNotCeiling(collision.gameObject))
		{
			return;
		}

		if (kappaToStack.Stacked())
		{
			kappaToOrchestrate.OrderToFollow();
		}
	}

	private bool IsNotCeiling(GameObject gameObject)
	{
		return (collisionInfo.GetCeilingDetectionMask() & (1 << gameObject.layer)) == 0;
	}

	public override void OnHorizontalJoyLeft(float value)
	{
		base.OnHorizontalJoyLeft(value);

		// While the stick is held down, horizontal movement is zeroed so the base stays put during
		// compression.
		float moveValue = JoyLeftIsDown() ? 0 : value;
		currentLowestKappaToMove?.MoveAccordingTo(moveValue);
	}

	public override void OnVerticalJoyLeft(float value)
	{
		base.OnVerticalJoyLeft(value);

		if (JoyLeftIsDown() && GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.stackThrow))
		{
			kappaToStack?.StartToCompress();
		}
		else if (JoyLeftIsUp())
		{
			kappaToStack?.StartToUncompress();
		}
		else
		{
			kappaToStack?.StopToCompress();
		}
	}

	public override bool OnButtonDown(InputButtons buttonType)
	{
		if (base.OnButtonDown(buttonType))
		{
			return true;
		}

		bool jumpIsPress = buttonType == InputButtons.PAD_SOUTH;
		if (jumpIsPress)
		{
			OnJumpButtonDown();
			return true;
		}
		return false;
	}

	private void OnJumpButtonDown()
	{
		if (kappaToStack == null)
		{
			return;
		}

		kappaToStack.StopToCompress();

		// Example: a compression of 0.3, or any compression with the stick held up, gives the weak
		// jump. A compression of 0.7 with the stick neutral ejects instead.
		bool weakJump = kappaToStack.CompressionFactor() < 0.5f || JoyLeftIsUp();

		if (weakJump)
		{
			if (kappaToJump != null)
			{
				// On a weak jump, this entity leaves the stack and the group, jumps with 0 passed
				// to ForceJump, and enters the midair state with the south button carried over.
				kappaToStack.Unstack();
				kappaToRecruit?.LeaveGroup();
				kappaToJump.ForceJump(0);
				SetControllerState<MastaOnMidairInput>(InputButtons.PAD_SOUTH);
			}
		}
		else
		{
			// The entities below are captured before Unstack, so the eject gets the stack as it
			// stood. Jumping stays disabled until the next landing.
			BrainBase[] underEntities = kappaToStack.GetEntitiesUnder();
			kappaToStack.Unstack();
			kappaToJump?.DisableJumpUntilNextLanding();
			kappaToEject?.Eject(kappaToStack.CompressionFactor(), underEntities);
		}
	}

	public override void UpdateMasta(float dt)
	{
		base.UpdateMasta(dt);

		FreezeKappasWhenStacked();

		KappaToStack entity = kappaToStack?.GetLowest();
		if (currentLowest != entity)
		{
			if (entity == kappaToStack)
			{
				OnOnlyOneLeft();
			}
			else
			{
				OnNewLowestEntity(entity);
			}
		}
	}

	private void FreezeKappasWhenStacked()
	{
		if (kappaToStack == null)
		{
			return;
		}

		if (kappaToStack.Stacked())
		{
			Deactivate(kappaToMove);
			Deactivate(kappaToJump);
		}
		else
		{
			Activate(kappaToMove);
			Activate(kappaToJump);
		}
	}

	private void OnOnlyOneLeft()
	{
		GoBackToDefault();
	}

	private void OnNewLowestEntity(KappaToStack newEntity)
	{
		kappaToStack?.StopToCompress();
		currentLowestKappaToMove?.Stop();

		currentLowest = newEntity;

		currentLowestSubmergenceInfo = GetLowestKappaSubmergenceInfo();
		currentLowestKappaToMove = GetLowestKappaToMove();

		// The new base picks up the current stick position at once, so held input carries across
		// the change after the old base was stopped.
		currentLowestKappaToMove?.MoveAccordingTo(joyLeftValue.x);
	}

	private KappaSubmergenceInfo GetLowestKappaSubmergenceInfo()
	{
		return kappaToStack?.GetLowest().brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
	}

	private KappaToMove GetLowestKappaToMove()
	{
		return kappaToStack?.GetLowest().brain.GetConcreteCapacityOfType<KappaToMove>();
	}

	private KappaToJump GetLowestKappaToJump()
	{
		return kappaToStack?.GetLowest().brain.GetConcreteCapacityOfType<KappaToJump>();
	}

	public override void FixedUpdateMasta(float fdt)
	{
		base.FixedUpdateMasta(fdt);

		if (currentLowestSubmergenceInfo.IsInFluid() && currentLowestSubmergenceInfo.GetSubmergenceRatio() > 0.6f)
		{
			GoBackToDefault();
		}
	}

	private void GoBackToDefault()
	{
		kappaToStack?.Unstack();
		SetControllerState<MastaDefaultInput>();
	}
}

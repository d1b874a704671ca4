/*
 * Maps d-pad releases to group orders: east orders the team to follow, west to follow tightly,
 * north to stack, and south to leave the group. West, north and south also need their unlocked
 * features. A press arms a hold timer taken from the formation balancing data. If the timer runs
 * out before release, the recruitment circle is shown and recruitment takes everyone instead of
 * only the nearest member. On release the order is issued, after recruiting, and then the press
 * state is cleared and the circle hidden.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class FormationInput : MachinaState
{
    private DataFormations parameters;
    private KappaToStack kappaToStack;
    private KappaToRecruit kappaToRecruit;
    private KappaToOrchestrate kappaToOrchestrate;

    private bool pressing;
    private bool longPress;
    private float longPressTimer;

    public override void OnEnter()
    {
        base.OnEnter();

        InitAction(ref kappaToStack);
        InitAction(ref kappaToRecruit);
        InitAction(ref kappaToOrchestrate);

        // Balancing data is fetched once and kept for later entries.
        if (parameters == null)
        {
            KappaBalancing balance = null;
            InitProvider(ref balance);
            parameters = balance.GetChunkOfData<DataFormations>();
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        // Leaving mid-press clears the flag, so a later release does nothing; it also hides any
        // circle already shown.
        CleanUpLongPress();
    }

    public override bool OnDPadDown(InputDPad dPadType)
    {
        if (base.OnDPadDown(dPadType))
        {
            return true;
        }
        // South is not armed here; its release is handled whether or not a press was recorded.
        if (dPadType == InputDPad.DPAD_EAST
            || (dPadType == InputDPad.DPAD_WEST && Unlocked(GameplayFeatureExplo.acrobat))
            || (dPadType == InputDPad.DPAD_NORTH && Unlocked(GameplayFeatureExplo.stack)))
        {
            SetupLongPressDectection();
            return true;
        }
        return false;
    }

    private void SetupLongPressDectection()
    {
        pressing = true;
        longPress = false;
        // Example: with an inputHoldingDuration of 0.5, the long-press flag is set after about
        // half a second of frames with the press held.
        longPressTimer = parameters.inputHoldingDuration;
    }

    public override bool OnDPadUp(InputDPad dPadType)
    {
        if (base.OnDPadUp(dPadType))
        {
            return true;
        }

        // A release acts only while an armed press is pending. The pressing flag is shared by all
        // three directions, so a locked direction that was never armed is ignored.
        if (dPadType == InputDPad.DPAD_EAST && pressing)
        {
            OnFollowOrderInput();
            CleanUpLongPress();
            return true;
        }
        else if (dPadType == InputDPad.DPAD_WEST && pressing)
        {
            OnFollowCloselyOrderInput();
            CleanUpLongPress();
            return true;
        }
        else if (dPadType == InputDPad.DPAD_NORTH && pressing)
        {
            OnStackOrderInput();
            CleanUpLongPress();
            return true;
        }
        else if (dPadType == InputDPad.DPAD_SOUTH)
        {
            OnLeaveButtonInput();
            CleanUpLongPress();
            return true;
        }

        return false;
    }

    private void CleanUpLongPress()
    {
        pressing = false;
        kappaToRecruit?.HideRecruitmentCircle();
    }

    private void OnFollowOrderInput()
    {
        Recruit();
        
        kappaToOrchestrate?.OrderToFollow();
    }

    private void OnStackOrderInput()
    {
        if (!Unlocked(GameplayFeatureExplo.stack))
        {
            return;
        }

        Recruit();
        kappaToOrchestrate?.OrderToStack();
    }

    private void OnFollowCloselyOrderInput()
    {
        if (!Unlocked(GameplayFeatureExplo.acrobat))
        {
            return;
        }

        Recruit();
        kappaToOrchestrate?.OrderToFollowTightly();
    }

    private void Recruit()
    {
        // Without the recruit feature the order is still issued, but nobody new joins.
        if (!Unlocked(GameplayFeatureExplo.recruit))
        {
            return;
        }

        if (LongPress())
        {
            RecruitAll();
        }
        else
        {
            RecruitNearest();
        }
    }

    private void RecruitAll()
    {
        kappaToRecruit?.RecruitAll();
    }

    private void RecruitNearest()
    {
        if (kappaToStack != null)
        {
            // Recruits one member near the stacking entity's position. Without the stack capacity,
            // the recruit capacity's own nearby lookup is used instead.
            kappaToRecruit?.RecruitNearOnesAtPosition((Vector2)kappaToStack.GetTransform().position, 1);
        }
        else
        {
            kappaToRecruit?.RecruitNearOnes(1);
        }
    }

    private void OnLeaveButtonInput()
    {
        if (!Unlocked(GameplayFeatureExplo.leaveGroup))
        {
            return;
        }

        kappaToRecruit?.LeaveGroup();
    }

    private bool LongPress()
    {
        return longPress;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);

        DetectLongPress(dt);
    }

    private void DetectLongPress(float dt)
    {
        if (!pressing)
        {
            return;
        }

        longPressTimer -= dt;
        // The longPress check makes the circle show only once per press, even though the timer
        // keeps counting below zero.
        if (longPressTimer <= 0 && !longPress)
        {
            longPress = true;
            OnLongPressDetected();
        }
    }

    private void OnLongPressDetected()
    {
        if (Unlocked(GameplayFeatureExplo.recruit))
        {
            ShowRecruitmentCircle();
        }
    }

    private void ShowRecruitmentCircle()
    {
        kappaToRecruit?.ShowRecruitmentCircle();
    }
    
    private bool Unlocked(GameplayFeatureExplo feature)
    {
        return GlobalGameplayFeatures.Instance.featsExplo.isUnlock(feature);
    }
}

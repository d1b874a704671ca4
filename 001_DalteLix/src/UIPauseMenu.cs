/*
 * Pause menu over a container of seven buttons. Init sets up the container, registers this screen
 * as its mediator, and disables the checkpoint and travel buttons depending on prologue, village
 * focus and save unlocks. The left stick moves the selection. Validation maps the selected child
 * index (0 to 6) to an action: most send "Close" and then respawn, travel or return home, while
 * controls and settings send their own notifications. The index mapping assumes the container's
 * children are in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using DalteLix.Chronos;
using DalteLix.Newton;
using TMPro;
using UnityEngine;

public class UIPauseMenu : UIOverlaySubscreen
{
    [Header("Buttons")]
    public DalteLix.UIComponent.UIComponentMultipart buttonsContainer;
    [SerializeField] DalteLix.UIComponent.UIComponent bContinue;
    [SerializeField] DalteLix.UIComponent.UIComponent bLastCheckpoint;
    [SerializeField] DalteLix.UIComponent.UIComponent bBackVillage;
    [SerializeField] DalteLix.UIComponent.UIComponent bBackExplo;
    [SerializeField] DalteLix.UIComponent.UIComponent bControls;
    [SerializeField] DalteLix.UIComponent.UIComponent bSettings;
    [SerializeField] DalteLix.UIComponent.UIComponent bHome;

    /// <summary>
    /// Initialize all containers (UIComponentContainer) + all children (UIComponent)
    /// </summary>
    public override void Init()
    {
        base.Init();

        buttonsContainer.Init();
        // The container reports to this screen as its mediator.
        buttonsContainer.SetMediator(this);



        // In the demo build the home button is only relabeled; it still runs
        // OnBackHomeButtonClick.
        if(TiniesStatics.FeaturePauseReboot){
        bHome.GetComponentInChildren<TextMeshProUGUI>().SetText("REBOOT DEMO");
        }

        SetupLastCheckpointButton();
        SetupTravelButtons();

        // The home button is re-enabled on every Init.
        bHome.Enable();

    }

    protected override UIComponentControllerInput[] GetInputs()
    {
        List<UIComponentControllerInput> inputs = new List<UIComponentControllerInput>(base.GetInputs());

        if (footer.nav != null)
            inputs.Add(footer.nav);
        if (footer.valid != null)
            inputs.Add(footer.valid);

        return inputs.ToArray();
    }

    private void SetupLastCheckpointButton()
    {
        // A checkpoint needs an AutoRespawner in the scene with a configured respawn point, and no
        // village focus or prologue; any failed condition disables the button.
        var prologue = FindFirstObjectByType<AutoRespawner>();
        var bHasCheckpoint = prologue != null;

        if (MiomesStreamer.isVillageFocused())
            bHasCheckpoint = false;

        if (prologue != null && !prologue.RespawnPointConfigured())
            bHasCheckpoint = false;
            
        
        if (SaveViewEvents.IsPlayingPrologue())
        {
            bHasCheckpoint = false;
        }

        if (!bHasCheckpoint)
            bLastCheckpoint.Disable();
    }

    private void SetupTravelButtons()
    {
        // Both travel options start enabled and are only ever switched off.
        var bHasExu = true;
        var bHasVillage = true;

        // During the prologue, both travel buttons are disabled.
        if (SaveViewEvents.IsPlayingPrologue())
        {
            bHasExu = false;
            bHasVillage = false;
        }
        else if (MiomesStreamer.isVillageFocused())
        {
            //if we are not playing prologue but we are in village
            bHasVillage = false;
            bBackVillage.Disable();

            // In the village, exploration needs no ongoing care activity and access to
            // exploration.
            if (CareActivitiesShowManager.Instance.HasActivity)
                bHasExu = false;

            if (!SaveViewEvents.HasAccessToExploration)
                bHasExu = false;
        }
        else
        {

            // Outside the village, returning needs the village-return unlock and exploration needs
            // the metro.
            if (!SaveViewEvents.ReturnToVillageUnlocked)
                bHasVillage = false;

            if (!SaveViewEvents.IsMetroAvailable)
                bHasExu = false;
        }


        if (!bHasVillage)
            bBackVillage.Disable();
        if (!bHasExu)
            bBackExplo.Disable();
    }
    

    

    /// <summary>
    /// Appear without transition
    /// </summary>
    public override void AppearInstantly()
    {
        base.AppearInstantly();
        buttonsContainer.AppearInstantly();
    }

    /// <summary>
    /// Disappear without transition
    /// </summary>
    public override void DisappearInstantly()
    {
        buttonsContainer.DisappearInstantly();
        base.DisappearInstantly();
    }

    public override void Select()
    {
        base.Select();
        buttonsContainer.Select();
    }
    public override void Deselect()
    {
        buttonsContainer.Deselect();

        base.Deselect();
    }
    public override void Dispose()
    {
        buttonsContainer.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// Select next choice (down)
    /// </summary>
    /// <returns></returns>
    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        // With input blocked, the event is reported as unhandled.
        if (!CanInput()) return false;

        if (joy == InputJoystickSide.LEFT)
        {
            // Direction 1 moves down to the next button; any other value moves to the previous
            // one. Only the left stick is handled here; other sticks go to the base class.
            if (direction == 1)
                buttonsContainer.MoveNext();
            else
                buttonsContainer.MovePrev();

            return true;
        }
        return base.processInputVertical(joy, direction);
    }

    /// <summary>
    /// Validate selected choice (Enter func of button)
    /// </summary>
    /// <returns></returns>
    protected override bool onInputValidation()
    {
        // Indices follow the container's child order: 0 continue, 1 checkpoint, 2 village, 3
        // exploration, 4 controls, 5 settings, 6 home. Any other index, such as -1, is left
        // unhandled.
        switch (buttonsContainer.GetSelectedChildIndex())
        {
            case 0:
                SendNotification("Close");
                break;
            case 1:
                OnLastCheckpointButtonClick();
                break;
            case 2:
                OnBackToVillageButtonClick();
                break;
            case 3:
                OnBackToExploButtonClick();
                break;
            case 4:
                OnControlsButtonClick();
                break;
            case 5:
                OnSettingsButtonClick();
                break;
            case 6:
                OnBackHomeButtonClick();
                break;
            default:
                return false;
        }

        return true;
    }
    protected override String GetCloseEvent()
    {
        // The same string that the buttons send to close the menu.
        return "Close";
    }
    void OnLastCheckpointButtonClick()
    {
        // Every team member is killed before the menu closes.
        KillAllTeamMembers();
        SendNotification("Close");
    }

    void KillAllTeamMembers() {
        foreach (var tiny in TinyTeam.instance) {
            // Iterates TinyTeam.instance directly and kills each member with BrainUtility.Kill.
            BrainUtility.Kill(tiny);
        }
    }

    void OnBackToExploButtonClick()
    {
        // Each travel action closes the menu first and then starts its travel.
        SendNotification("Close");
        OverlayMapMetro.callFromVillage();
    }

    void OnBackToVillageButtonClick()
    {
        SendNotification("Close");
        MiomesStreamer.travelToVillage();
    }

    void OnControlsButtonClick()
    {
        // Controls and settings send their own notification without "Close".
        SendNotification("controls");
    }

    void OnSettingsButtonClick()
    {
        SendNotification("settings");
    }

    void OnBackHomeButtonClick()
    {
        SendNotification("Close");
        // Closes the menu, then calls the home screen.
        ScreenHomeMenu.callHomeScreen();
    }
}

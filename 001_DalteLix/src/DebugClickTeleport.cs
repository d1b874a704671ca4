/*
 * Debug-only teleport for the currently selected tiny and its group. After delayed setup, debug
 * builds opt into update; on Switch, when a touch bridge exists, the layer also listens for
 * touches. A right mouse click, or a touch with exactly two active points, gives a screen
 * position. That position is projected to world space through the eye camera, and every member of
 * the tiny's circus group is respawned there with vertical velocity cleared. The touch handler is
 * removed on destroy.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using fwp.localizator;

public class DebugClickTeleport : TiniesObjectUpdateOptIn
{
    protected override void setupDelayed()
    {
        base.setupDelayed();
        bootTeleport();
    }
    private void bootTeleport()
    {
        // Outside debug this returns before opting into update, so neither mouse nor touch
        // teleport ever runs.
        if(!TiniesStatics.IsDebug)
            return;
        optin_update(1);
        // This exit comes after the update opt-in, so right-click teleport still works when there
        // is no touch bridge.
        if(TiniesStatics.IsSwitchPlatform == false
        || SwitchTouchBridge.instance == null)
            return;
        Debug.Log("[teleport] +touch");
        SwitchTouchBridge.instance.onTouch+=on_switchTouch;
    }
    protected override void onDestroy()
    {
        base.onDestroy();
        if(SwitchTouchBridge.instance!=null)
            SwitchTouchBridge.instance.onTouch-=on_switchTouch;
    }

    private void on_switchTouch(SwitchTouchBridge bridge)
    {
        // Exactly two simultaneous touches trigger it, and the average of their positions is used
        // as the target.
        if( bridge.CountActives == 2)
        {
            this.doTeleport(bridge.Avg);
        }
    }
    protected override  void optiUpdate()
    {
        base.optiUpdate();
        updateTinyTeleport();
    }


    private void updateTinyTeleport()
    {
        if(!pressedTeleport())
            return;
        doTeleport(getMousePosition());
    }

    private void doTeleport(Vector2 screenPosition)
    {
        BrainCritterTiny currenTiny = TinySelector.instance.getCurrentTiny();
        if(currenTiny==null)
            return;
        //coord
        Vector3 mousePos = screenPosition;
        Camera cameraEye = TiniesCameraMgr.eye.uCamera;

        // ScreenToWorldPoint reads z as distance from the camera: a camera at z = -10 gives 10, so
        // the point lands on the world plane z = 0.
        mousePos.z = -cameraEye.transform.position.z;
        mousePos = cameraEye.ScreenToWorldPoint(mousePos);
        TiniesCoreLogs.logDebug(" TP @ "+mousePos , currenTiny);

        //teleport logic
        TeleportGroupOf(currenTiny, mousePos);
    }

    /// <summary>
    /// The position arrives as a Vector2, so the world z from the projection is dropped here.
    /// </summary>
    private void TeleportGroupOf(BrainCritterTiny tiny, Vector2 position)
    {
        KappaCircusProxy circus = tiny. GetConcreteCapacityOfType<KappaCircusProxy>();
        foreach(CircusMember member in circus.GetMembers())
        {
            member.brain.spawnAtSafe(position);
            // Clears any vertical speed the member had before the move, so it starts still at the
            // new spot.
            member.brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().SetVerticalVelocity(0f);
        }
    }

    private bool pressedTeleport()
    {
        return Mouse.current.rightButton.wasPressedThisFrame;
    }
    private Vector2 getMousePosition()
    {
        return Mouse.current.position.ReadValue();
    }
}

/*
 * Runs the decoration overlay. On opening it sets up the four submenus, dematerializes the
 * player's tiny while locking the crawl stream at its position, points a construction virtual
 * camera at where the active camera was, and shows the main menu. While the overlay is visible,
 * the left stick pans the camera pivot when the main menu is current, a confiner shape clamps each
 * move, and the pivot position goes to any current menu implementing IUIDecoratorUpdatable. Input
 * goes to the current submenu when it accepts input. Submenus report back through Notify with
 * UIEvents names, which switch menus, blend the camera distance, lock the camera or teleport the
 * tiny. Closing hides the current menu, materializes the tiny again and disables the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static FmodWrapper;
using fwp.verbosity;

using Cysharp.Threading.Tasks;

using Cinemachine;

public class OverlayDecorator : OverlayMediator
{
    public override bool isVerbose => base.isVerbose || Verbosity.isToggled( TerbositySection.construction );

    /// <summary>
    /// The transform the construction camera follows, or null without a camera, so the per-frame
    /// code checks HasCamera before reading it.
    /// </summary>
    Transform CameraPivot => HasCamera ? constructionVCam.Follow : null;
    /// <summary>
    /// Set at the start of each blend to the requested distance; the blend then drives the follow
    /// offset's z to minus this value.
    /// </summary>
    float currentCamDistance;
    [Header("overlay.camera")]
    public float camSpeed = 40;
    /// <summary>
    /// Used as negative z of the follow offset: the main and mood menus blend to 16, the
    /// construction and customize menus to 11.
    /// </summary>
    public float camDistanceMainMenu        = 16f;
    public float camDistanceConstructionMenus = 11f;
    /// <summary>
    /// Last left-stick value; OpenSubMenu resets it to zero, so panning stops whenever the submenu
    /// changes.
    /// </summary>
    Vector2 camMoveDirection =Vector2.zero;

    /// <summary>
    /// Fetched once in screenCreated; stays null when no TiniesConstructionManager exists, and the
    /// camera methods then return early.
    /// </summary>
    CinemachineVirtualCamera constructionVCam;

    [SerializeField]
    Collider2DConfiner confinerDynamicZones;
    bool HasCamera => ( constructionVCam != null );
    /// <summary>
    /// Read from the virtual camera's object; its 2D bounding shape clamps every pivot move in
    /// updateCameraMove.
    /// </summary>
    CinemachineConfiner cConfiner;

    /// <summary>
    /// While true, updateCameraMove does nothing; set by CAMERA_LOCK and alignCameraToBuildable,
    /// cleared only by CAMERA_UNLOCK.
    /// </summary>
    bool cameraLocked = false;

    [Header("UI components")]
    public UIDecoratorMainMenu          mainMenu;
    public UIDecoratorConstructionMenu  constructionMenu;
    public UiDecoratorCustomizeMenu     customMenu;
    public UIDecoratorMoodMenu          moodMenu;

    /// <summary>
    /// True only while the main menu is the current submenu, which is what gates stick panning in
    /// inputStickRaw.
    /// </summary>
    public bool IsHovering => _currentMenu == mainMenu;
    /// <summary>
    /// The one submenu currently shown; changed through OpenSubMenu and cleared when the overlay
    /// closes.
    /// </summary>
    UIOverlaySubscreen _currentMenu;


    public override bool isAbsorb() => true;

    /// <summary>
    /// Fetched from TinySelector on the first toggleActiveTiny and kept afterwards;
    /// alignActiveMerlieToBuilder needs an earlier opening to have set it.
    /// </summary>
    BrainCritterTiny playerTiny;


    /// <summary>
    /// Event names that submenus pass to Notify, which compares them by value; Notify also handles
    /// the literal names "Close" and "SubClose".
    /// </summary>
    public class UIEvents
    {
        public const string TELEPORT        = "Teleport";
        public const string INPUT_PROCESSED = "InputProcessed";

        public const string REMOVE_ITEM = "RemoveItem";
        public const string MODIFY_ITEM = "ModifyItem";
        public const string MOVE_ITEM   = "MoveItem";

        public const string OPEN_MOOD_MENU       = "MoodMenu";
        public const string OPEN_CONSTRUCTION_MENU = "ConstructionMenu";

        public const string SHOW_AND_UNLOCK         = "ShowAndUnlock";
        public const string HIDE_AND_LOCK           = "HideAndLock";

        public const string CAMERA_LOCK     = "LockCamera";
        public const string CAMERA_UNLOCK   = "UnlockCamera";

        public const string LOCK_CAMERA_ON_BUILDABLE = "LockCameraOnBuildable";

    }

    /// <summary>
    /// Gets the camera and its confiner once, when the screen is created; if the manager is missing
    /// both stay null and every camera step is skipped.
    /// </summary>
    protected override void screenCreated()
    {
        base.screenCreated();
        if( TiniesConstructionManager.instance != null )
        {
            constructionVCam = TiniesConstructionManager.instance.constructionVCam;
            log( "camera : " + constructionVCam, constructionVCam );

            cConfiner = constructionVCam.transform.GetComponent<CinemachineConfiner>();
            log("ovl.decorator: vcam > " + constructionVCam, constructionVCam);
        }
    }


    /// <summary>
    /// Each menu is initialized and then given this overlay as mediator, on every opening, so it
    /// can call Notify before the main menu is shown.
    /// </summary>
    void setupUi()
    {
        mainMenu.Init();
        mainMenu.SetMediator( this );

        constructionMenu.Init();
        constructionMenu.SetMediator( this );

        moodMenu.Init();
        moodMenu.SetMediator(this);

        customMenu.Init();
        customMenu.SetMediator(this);
    }

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();

        // Menus must be set up before OpenSubMenu shows the main menu at the end of this method.
        setupUi();

        toggleActiveTiny(false);
        // The active camera is read here while the construction camera is enabled only at the end
        // of initCameraLookPosition, so the snap position comes from the camera that was in use
        // when the overlay opened.
        initCameraLookPosition();
        OpenSubMenu( mainMenu );
    }

    void initCameraLookPosition()
    {
        if( constructionVCam == null )
            return;

        //// if we have a confiner, use it as a pivot and snap its position on the active camera position
        if( confinerDynamicZones != null )
        {
            constructionVCam.Follow = confinerDynamicZones.transform;
            var snapPosV3 = TiniesCameraMgrCinemachine.cinema.brainCamera.ActiveVirtualCamera.VirtualCameraGameObject.transform.position;
            // z is forced to 0 so the pivot stays on the 2D plane; the camera's depth comes from
            // the follow offset instead.
            confinerDynamicZones.transform.position = new Vector3( snapPosV3.x, snapPosV3.y, 0 );
        }
        else {
            var tinyCameraPosV3 = TiniesCameraMgrCinemachine.cinema.brainCamera.ActiveVirtualCamera.VirtualCameraGameObject.transform.position;
            // Without a confiner, the Follow target already assigned to the camera is moved, so
            // that camera must have one.
            constructionVCam.Follow.position = new Vector3( tinyCameraPosV3.x, tinyCameraPosV3.y, 0 );
        }

        constructionVCam.enabled = true;
    }

    void BlendCameraDistance(float dst)
    {
        if( constructionVCam == null ) return;

        // Returns at once; the offset reaches the new distance over the 0.4 second coroutine
        // below.
        StartCoroutine( execBlendCameraDistance( dst ));
    }

    IEnumerator execBlendCameraDistance( float newCamDistance )
    {
        if( constructionVCam == null ) yield break;

        this.currentCamDistance = newCamDistance;
        var transposer = constructionVCam.GetCinemachineComponent<CinemachineTransposer>();
        var startOffset = transposer.m_FollowOffset;
        // Only z changes: e.g. offset (0, 2, -16) blending to distance 11 targets (0, 2, -11), and
        // halfway through, at 0.2 s, the lerp gives (0, 2, -13.5).
        var targetOffset = new Vector3(startOffset.x, startOffset.y, -currentCamDistance);

        float duration = 0.4f;
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            Vector3 via=Vector3.Lerp(startOffset, targetOffset, timer / duration);
            constructionVCam.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset = via;
            yield return new WaitForEndOfFrame();
        }
        // The loop ends with a fraction below 1, so this final write snaps the offset exactly onto
        // the target.
        constructionVCam.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset = targetOffset;
    }

    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();

        // Clearing the current menu matters because OpenSubMenu ignores a target equal to it, so
        // the next opening would otherwise not show the main menu again.
        if( _currentMenu != null )
        {
            _currentMenu.Deselect();
            _currentMenu.DisappearInstantly();
            _currentMenu = null;
        }

        toggleActiveTiny(true);

        if( constructionVCam != null ) {
            constructionVCam.enabled =false;
        }
    }

    /// <summary>
    /// false (opening): locks the stream at the tiny, lifts it out of fluid if it is submerged,
    /// then dematerializes it. true (closing): clears the lock, respawns the tiny where it is,
    /// materializes it if needed and gives back crawling and control. If no tiny can be fetched, it
    /// only logs.
    /// </summary>
    void toggleActiveTiny(bool activate)
    {
        if( playerTiny == null )
        {
            playerTiny = TinySelector.instance.getCurrentTiny();
        }

        if( playerTiny == null )
        {
            logw( " ! could not fetch active tiny while opening decorator ?" );
            return; //// forbidden ?
        }

        var locker = CrawlerLocker.getLocker();
        // A missing locker skips only the stream lock; the tiny is still handled below.
        if( locker != null )
        {
            if(!activate)
                locker.lockStreamAt( playerTiny.position );
            else
                locker.clear();
        }

        if (activate)
        {
            // The position may have been changed during the overlay, as TELEPORT does through
            // alignActiveMerlieToBuilder before closing.
            playerTiny.spawnAtSafe( playerTiny.position );

            if( !playerTiny.isMaterialized() )
                playerTiny.materialize();

            BrainUtility.SetCrawlingActive( playerTiny, true );
            BrainUtility.SetPlayable      ( playerTiny, true );
        }
        else
        {
            KappaSubmergenceInfo subinfo = playerTiny.GetConcreteCapacityOfType<KappaSubmergenceInfo>();

            if( subinfo != null && subinfo.IsTouchingFluid() )
            {
                float depth = subinfo.GetDepth();

                // Depth above 99999 is treated as no usable depth; with the tiny at y = 3 the
                // fallback depth becomes 4.
                if( depth > 99999 ) //// is infinity
                {
                    Debug.LogError( "merlie is under pluid/water surface, but has no depth (infinite)" );
                    Debug.LogError( "was moved away from the surface ? position@" + playerTiny.position );
                    depth = playerTiny.position.y + 1;
                }
                // Lifts the tiny 5% past the fluid depth, e.g. depth 2 moves it up 2.1 units
                // before it is dematerialized.
                playerTiny.spawnAtSafe( playerTiny.position + (Vector2.up * (depth * 1.05f)) );
            }

            playerTiny.dematerialize();
        }
    }

    void OpenSubMenu( UIOverlaySubscreen target )
    {
        log( "submenu (open) " + target.name, target );

        // Reopening the current menu only warns, with no sound and no reset of the stick
        // direction.
        if( target == _currentMenu )
        {
            Debug.LogWarning( "submenu : " + target.name + ":\talready selected ?" );
            return;
        }

        Wrapper.playGlobalEmitter("ui_select");
        if( _currentMenu != null && target != _currentMenu )
        {
            log( "submenu.open\tdeselect.current:" + _currentMenu.name );

            // The previous menu is deselected and hidden instantly before the new one appears, so
            // only one submenu is shown at a time.
            _currentMenu.Deselect();
            _currentMenu.DisappearInstantly();
        }

        _currentMenu = target;
        camMoveDirection = Vector2.zero;

        log( "submenu.open\tselect.new current:" + _currentMenu.name );

        _currentMenu.AppearInstantly();
        _currentMenu.Select();
    }

    /// <summary>
    /// Runs every frame while visible: the camera moves first, so updatable menus receive the pivot
    /// position after this frame's move.
    /// </summary>
    protected override void updateVisible()
    {
        base.updateVisible();

        if( updateCameraMove() )
        {
            if( cameraLocked ) {
                Debug.LogError( "edge case ?" );
            }
        }

        var updatable = _currentMenu as IUIDecoratorUpdatable;
        if (updatable != null && HasCamera)
        {
            updatable.OnCameraPositionUpdated( CameraPivot.position );
        }
    }

    /// <summary>
    /// Returns true only when the pivot actually moved; false when locked, without a camera, with a
    /// zero stick, or when the clamp leaves it in place.
    /// </summary>
    bool updateCameraMove()
    {
        if (cameraLocked || !HasCamera)
        {
            return false;
        }

        var localPosV3 = CameraPivot.position;

        var nextV3 = (Vector3) camMoveDirection * camSpeed * Time.deltaTime;

        var newPosV3 =  localPosV3 + nextV3;
        // Keeps the pivot's depth, so stick input only moves it in x and y.
        newPosV3.z = localPosV3.z;

        if (cConfiner != null)
        {
            // Collider2D.ClosestPoint returns the point itself when it is inside the shape,
            // otherwise the nearest edge point; its Vector2 result gives z 0, matching the z set
            // in initCameraLookPosition.
            newPosV3 = cConfiner.m_BoundingShape2D.ClosestPoint(newPosV3);
        }

        // Writing only on change keeps the pivot untouched when the stick is idle or the pivot is
        // pinned at the confiner edge.
        if (CameraPivot.position != newPosV3)
        {
            CameraPivot.position = newPosV3;
            return true;
        }

        return false;
    }


    protected override void reactTriggerBump(bool left, bool right)
    {
        base.reactTriggerBump(left, right);

        // Bumps reach the base first, then the current menu only if it accepts input.
        if( _currentMenu != null && _currentMenu.CanInput())
            _currentMenu.processTriggerBump( left, right);
    }

    protected override bool dPadPressed(InputDPad type)
    {
        // The menu gets first claim on the D-pad; the base handles it only when the menu cannot
        // take input or does not handle it.
        if( _currentMenu != null && _currentMenu.CanInput() && _currentMenu.processDpad( type, true ))
            return true;

        return base.dPadPressed( type );
    }

    protected override bool OnButtonReleased(InputButtons type)
    {
        if( _currentMenu != null )
        {
            // A menu that refuses input falls through to the base handling below.
            if(!_currentMenu.CanInput())
            {
                log("can't input");
            }
            else if( _currentMenu.processButtonRelease(type) ) //// if handled
                return true;
        }

        return base.OnButtonReleased( type );
    }

    protected override void inputHorizontal(InputJoystickSide joy, int direction)
    {
        base.inputHorizontal(joy, direction);

        // Unlike the D-pad, directional input always reaches the base first; the menu check only
        // decides whether the menu also sees it.
        if( _currentMenu != null )
        {
            if(!_currentMenu.CanInput())
            {
                log("menu:" + _currentMenu + " > can't input");
                return; /// forbidden
            }

            _currentMenu.processInputHorizontal( joy, direction );
        }
    }
    protected override void inputVertical(InputJoystickSide joy, int direction)
    {
        base.inputVertical(joy, direction);

        if( _currentMenu != null )
        {
            if(!_currentMenu.CanInput())
            {
                log("menu:" + _currentMenu + " > can't input");
                return; /// forbidden
            }

            _currentMenu.processInputVertical( joy, direction );
        }
    }

    protected override void inputStickRaw(InputJoystickSide joy, Vector2 direction)
    {
        base.inputStickRaw(joy, direction);

        // The last stick value is kept until the submenu changes, which clears the direction.
        if( IsHovering && joy == InputJoystickSide.LEFT)
            camMoveDirection = direction;
    }

    /// <summary>
    /// Routes submenu events. Failures such as no focused buildable or a locked menu return early
    /// with a warning and leave the current menu unchanged. Every successful menu switch pairs
    /// OpenSubMenu with a camera distance blend.
    /// </summary>
    public override void Notify( DalteLix.UIComponent.UIComponent sender, string eventName)
    {
        log( "decorator.notif #" + eventName + " | " + sender );
        switch ( eventName )
        {
            case UIEvents.TELEPORT:
            {
                if( mainMenu.FocusedBuildable == null )
                {
                    Debug.LogWarning( "can't teleport, no focused buildable" );
                    return;
                }

                // close runs whether or not the tiny was moved; closing then respawns and
                // materializes the tiny at its current position.
                alignActiveMerlieToBuilder( mainMenu.FocusedBuildable );
                close();
            }
            break;

            case UIEvents.CAMERA_LOCK:
            {
                // Lock and unlock are idempotent: repeating either only skips the log.
                if( cameraLocked )
                    break;

                cameraLocked = true;
                log( "camera LOCKED" );
            }
            break;
            case UIEvents.CAMERA_UNLOCK:
            {
                if( !cameraLocked )
                    break;

                cameraLocked = false;
                log( "camera unlocked" );
            }
            break;

            //// main menu
            case UIEvents.OPEN_CONSTRUCTION_MENU:
            {
                if( !SaveViewEvents.IsConstructionUnlocked )
                {
                    Debug.LogWarning( "construction is locked" );
                    return;
                }

                OpenSubMenu( constructionMenu );
                BlendCameraDistance(camDistanceConstructionMenus);
            }
            break;
            case UIEvents.OPEN_MOOD_MENU:
            {
                if( !SaveViewEvents.IsMoodUnlocked )
                {
                    Debug.LogWarning( "mood is locked" );
                    return;
                }

                OpenSubMenu( moodMenu );
                BlendCameraDistance(camDistanceMainMenu);
            }
            break;

            case UIEvents.MODIFY_ITEM:
            {
                // The focused buildable is passed through an as-cast, so a buildable that is not
                // an OisterBuilding arrives as null.
                customMenu.Customize( mainMenu.FocusedBuildable as OisterBuilding );
                OpenSubMenu( customMenu );
                BlendCameraDistance(camDistanceConstructionMenus);

                // This also sets cameraLocked, so panning stays off in the customize menu until
                // CAMERA_UNLOCK is notified.
                alignCameraToBuildable( mainMenu.FocusedBuildable );
            }
            break;

            case "Close":
                close();
                break;

            //// mood menu
            case "SubClose":
            {
                // Returning to the main menu resets the zoom to the main-menu distance.
                OpenSubMenu( mainMenu );
                BlendCameraDistance(camDistanceMainMenu);
            }
            break;
        }
    }

    /// <summary>
    /// Returns false without moving anything when no tiny has been fetched yet or the building has
    /// no placed-spawn transform; otherwise it places the tiny 0.1 units above that transform.
    /// </summary>
    public bool alignActiveMerlieToBuilder( OisterBuildable buildable )
    {
        if(playerTiny==null)
        {
            log( "align> <color=orange>can't teleport</color>\tactive tiny is null");
            return false;
        }

        log("align> spawning selection @ buildling " + buildable.name, buildable );

        if( buildable.onPlacedSpawn == null )
        {
            log( " ! cannot spawn selection, no placedspawn transform @ building " + buildable);
            return false;
        }

        playerTiny.spawnAtSafe( buildable.onPlacedSpawn.position + (Vector3.up * 0.1f) );
        log("align> spawned selection " + playerTiny.name  + " @ position " + playerTiny.position, playerTiny );

        return true;
    }

    /// <summary>
    /// Moves the camera pivot to the buildable's world bounding-box center, z included, and locks
    /// the camera so stick panning cannot move it away.
    /// </summary>
    public void alignCameraToBuildable( OisterBuildable target )
    {
        if( target == null )
        {
            log( "/! null buildable to camera lock ?" );
            return;
        }

        log( "camera.align:" + target, target );

        Vector3 targetPosition = target.getBbox().bbWorld.center;

        constructionVCam.Follow.position =  targetPosition;
        cameraLocked = true;

        Debug.Log( "vcam:" + constructionVCam.name, constructionVCam.transform );
        Debug.Log( "vcam.follow:" + constructionVCam.Follow.name, constructionVCam.Follow );
    }

}

/*
 * Map-screen input reactor that moves a camera-follow cursor with the left stick, zooms an
 * orthographic Cinemachine camera with the d-pad, and recenters or closes the map on button
 * release. onSelected brings in the input bar and calls MapDefault, which takes the cursor from
 * the camera's Follow target, applies the default zoom and snaps the cursor onto the player
 * marker. update applies the stored stick and zoom motion every frame, keeping the cursor inside
 * the confiner polygon and the zoom within its range. The feature is reported available only while
 * playing and once the map feature is unlocked.
 */
using System;
using Cinemachine;
using Cysharp.Threading.Tasks;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class SelectableMapInputReactor : SelectableInputReactor {
    
    

    public Zoom zoom;
    public CinemachineVirtualCamera vcam;

    [Header("cursor")] 
    public Transform playerCursor;
    /// <summary>
    /// Filled lazily from vcam.Follow by fetchRefs, so moving it moves what the camera follows.
    /// </summary>
    [ReadOnly][SerializeField] private Transform cursor;
    [SerializeField] private CinemachineConfiner confiner;
    private Vector3 cursorMotion;
    public float cursorSpeed = 10f; // Vitesse de déplacement du curseur
    private float zoomMotion = 0f;
    private float zoomTarget = 0f;
    
    
    // input handler
    [SerializeField] private Input inputs;
    #region debug
    protected override bool isVerbose() {
        return base.isVerbose()||
               Terbosity.IsToggled(TerbositySection.map);
    }
    #endregion


    #region get set
    [Serializable]
    public class Zoom {
        public float zoomSpeed = 10f;
        public float minZoom = 4f;
        public float maxZoom = 20f;
        public float defaultZoom = 5f;
    }


    public override bool isAbsorb() {
        return true;
    }

    /// <summary>
    /// The as-cast yields null when the bounding shape is not a PolygonCollider2D.
    /// </summary>
    private PolygonCollider2D Confiner => confiner.m_BoundingShape2D as PolygonCollider2D;
    #endregion


    #region lifecycle
    protected override bool isFeatureAvailable() {
        // In edit mode the feature is never reported available.
        if (!Application.isPlaying) { return false; }

        // feature unlocked
        if (!GlobalGameplayFeatures.Instance.featsExplo.isUnlock(
            GameplayFeatureExplo.map)) {
            Debug.LogWarning("!allow : map not available");
            return false;
        }

        return base.isFeatureAvailable();
    }


    protected override void setupLate() {
        base.setupLate();
    }
    protected override void setupDelayed() {
        base.setupDelayed();

        // closing map
        DalteLix.Map.Map.instance.Close();
    }


    [Serializable]
    public struct Input {
        public UIComponentControllerInputBar input_bar;
        public UIComponentControllerInput input_close;
        public UIComponentControllerInput input_zoom;
        public UIComponentControllerInput input_unzoom;
        public UIComponentControllerInput input_center;
    }
    public override void onSelected() {
        base.onSelected();
        inputs.input_bar.Init();
        inputs.input_bar.AppearInstantly();
        MapDefault();
        
        // don't forget HUD
        TinySelector.instance.bubbleNeutral();
        
        // they lacked a start press detection when appearing
        // think many tiny things might have press (start) at least,
        // and i don't want to add more code for ignoring on spot
        noInput.noInputTime = 0.44f;
    }
    #endregion


    #region dev
    private void fetchRefs() {
        if (cursor == null) {
            cursor = vcam.Follow;
        }
    }
    private void MapDefault() {
        fetchRefs();
        zoomTarget = zoom.defaultZoom;
        vcam.m_Lens.OrthographicSize = zoomTarget;
        // Runs after fetchRefs because it writes to the cursor fetched there.
        AlignCursorWithPlayer();
    }

    private void AlignCursorWithPlayer() {
        cursor.position = playerCursor.position;
        // Invalidating the previous state makes Cinemachine cut to the new position instead of
        // damping across the jump.
        vcam.PreviousStateIsValid = false;
    }

    private void Close() {
        // No-op when the map is already closed; otherwise it closes and asks the common UI to
        // reevaluate.
        if (!DalteLix.Map.Map.instance.IsOpened()) { return; }

        DalteLix.Map.Map.instance.Close();
        CommonUiMgr.instance.onReevalUi();
    }
    #endregion

    
    #region input
    public override bool onButton(InputButtons type, bool status) {
        if (!CanInput()) { return false; }
        // Actions fire on release. Recentering does not return, so that release also reaches base;
        // close consumes it.
        if (!status) {
            if (inputs.input_center.matchInput(type)) {
                AlignCursorWithPlayer();
            }
            if (inputs.input_close.matchInput(type)) {
                Close();
                return true;
            }
        }
        return base.onButton(type, status);
    }

    public override bool onDPad(InputDPad evt, bool status) {
        if (!CanInput()) { return false; }

        // A press sets the zoom direction: zoom shrinks the orthographic size (-1) and unzoom
        // grows it (+1). Any d-pad release clears the motion and then falls through to base.
        if (status) {
            if (inputs.input_zoom.matchInput(evt)) {
                zoomMotion = -1f;
                return true;
            }
            if (inputs.input_unzoom.matchInput(evt)) {
                zoomMotion = 1f;
                return true;
            }
        }else {
            zoomMotion = 0f;
        }
        return base.onDPad(evt, status);
    }

    public override void onJoyLeft(Vector2 value) {
        if (!CanInput()) { return; }

        base.onJoyLeft(value);
        // Stored here and applied in update every frame until a new stick value arrives.
        cursorMotion = value;
    }

    protected override void update() {
        base.update();
        if (cursorMotion.sqrMagnitude != 0) {
            // With speed 10, stick (1,0) and dt 0.02, the cursor steps 0.2 units; the step is then
            // pulled to the closest point on the confiner, and the Vector2 round trip sets z to 0.
            var predict = cursor.position + cursorSpeed * cursorMotion * Time.deltaTime;
            cursor.position = (Vector3)Confiner.ClosestPoint(predict);
        }

        if (zoomMotion != 0) {
            zoomTarget += zoomMotion * zoom.zoomSpeed * Time.deltaTime;
        }

        // The clamp runs every frame, even without input. At speed 10, holding unzoom for 2 s from
        // 5 would reach 25, but it stops at the max of 20.
        zoomTarget = Mathf.Clamp(zoomTarget, zoom.minZoom, zoom.maxZoom);
        vcam.m_Lens.OrthographicSize = zoomTarget;
    }
    #endregion
}

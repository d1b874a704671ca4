/*
 * Scene-wide hub for the shared UI pieces: hints, subtitles, save feedback, cinematic overlays,
 * discovery, and control widgets. build publishes the static instance, creates the conditions
 * factory from "ui/ui-conditions" and initialises hints. It enables this component only when
 * TiniesStatics.IsDebug is true, so the Update keyboard shortcuts run only in debug builds. The
 * mode methods show or hide the pause reminder, and quitRegion recycles the phylas. onReevalUi
 * refreshes the construction toolbar, when a construction manager exists, and every resource
 * canvas.
 */
using System;
using System.Collections.ObjectModel;
using DalteLix.Factory;
using UnityEngine;

public class CommonUiMgr : TiniesAtom {

  public static CommonUiMgr instance;

    [Tooltip("used to calculate WORLD TO UI")]
    public Canvas canvasUi;

    public UiHints hints;
    public UiSubtitle subtitles;

    [Header("save")]
    public UiSaveFeedback saveFeedback;
    public CheckpointSaveFeedback checkpointSaveFeedback;

    [Header("cinematic")]
    public UiBlackBars blackBars;
    public UiDialog dialog;
    public UiPhylas phylas;

    [Header("discovery")]
    public DiscoveryFeedback discoveryFeedback;
    //pour afficher les tooltips d'état des élements sur les maps
    public GameObjectFactory<UiConditions> conditionsFactory;
    public FossilRadarManager fossilRadar;

    [Header("controls")]
    public ContextActionUIMgr contextActionMgr;
    public TinyObjectUi reminderPause;


    protected override void build(){
      base.build();
        instance = this;

        conditionsFactory = new GameObjectFactory<UiConditions>("ui/ui-conditions");
        hints.init();

        // Disabling the component stops Update, which holds only the debug shortcuts.
        this.enabled = TiniesStatics.IsDebug;
    }

    protected override void validateInstance(bool force=false){
      base.validateInstance(force);
      if (force){
        // Hints are validated only on a forced validation.
        hints.validate();
      }
    }

    private void Update(){
      // Keyboard.current is null when no keyboard is connected, so the check comes first.
      if (UnityEngine.InputSystem.Keyboard.current!=null
      &&UnityEngine.InputSystem.Keyboard.current.altKey.isPressed){
        // Alt plus right Ctrl toggles every resource canvas.
        if (UnityEngine.InputSystem.Keyboard.current.rightCtrlKey.wasPressedThisFrame){
          Debug.LogWarning("[ui] CONTROL debug toggle ui");
          toggleUi();
        }
        // Alt plus right Shift disables every active Canvas in the scene; this handler only turns
        // them off.
        if (UnityEngine.InputSystem.Keyboard.current.rightShiftKey.wasPressedThisFrame){
          Debug.LogWarning("[ui] SHIFT debug HIDE UI");
          Canvas[] canvases = FindObjectsByType<Canvas>(
            FindObjectsInactive.Exclude,
            FindObjectsSortMode.None
          );
          foreach (var c in canvases){
            c.enabled = false;
          }
        }
      }
    }

    private bool? _debugUiToggle=null;
    void toggleUi(){
      UiResourceCanvas[] canvases = FindObjectsByType<UiResourceCanvas>(FindObjectsSortMode.None);
      if (!_debugUiToggle.HasValue){
        _debugUiToggle = true;
      }
      // The first toggle goes null to true to false, so it hides; the next goes false to true.
      _debugUiToggle = !_debugUiToggle.Value;
      Debug.LogWarning(Time.frameCount
      +"\tdebug.ui.toggle ? "+_debugUiToggle.Value
      +", canvas x" +canvases.Length, this);
      foreach (var c in canvases){
        c.toggle(_debugUiToggle);
      }
    }


    public void onMainMenu(){
      if (reminderPause!=null){
        reminderPause.hide();
      }
    }

    public void onVillage(){
      if (reminderPause!=null){
        reminderPause.show();
      }
    }
    public void onExplo(){
      if (reminderPause!=null){
        reminderPause.show();
      }
    }

    public void quitRegion(){
      phylas.recycleAll();
    }

    [Header("confirmation popup")]
    public UiConfirmationWindow settingsConfirmWindow;
    public UiConfirmationWindow newGameConfirmWindow;

    public LockQueue silenceLock = new();

    void onSilenceEvent(bool lockState){
      // Every registered iUiSilencable receives the lock state; a null or empty group is logged
      // and skipped.
      ReadOnlyCollection<iUiSilencable> elements = TinyFacebook.getGroup<iUiSilencable>();
      if (elements==null){
        Debug.LogWarning("UI : array of silencable is null");
        return;
      }
      if (elements.Count<=0){
        Debug.LogWarning("UI : array of silencable is empty");
        return;
      }
      for (int i=0;i<elements.Count;i++){
        elements[i].onSilenced(lockState);
      }
    }

    [Header("Village:Resurrection")]
    [SerializeField] ResurrectionPartUnlockFeedback _resurrectionPartunlockFeedback;

    /// <summary>
    /// Read-only access to the serialized unlock feedback.
    /// </summary>
    public ResurrectionPartUnlockFeedback resurrectionPartUnlockFeedback {
      get=>_resurrectionPartunlockFeedback;
    }

    public enum ElementUiTarget {
      NONE,
      VILL_BUILDING_OPEN,
    }

    public interface UiContext {
      void SetVisibility(bool visible);
    }


    public void onReevalUi(){
      if (TiniesConstructionManager.instance!=null){
        TiniesConstructionManager.instance.selectConstructor.refreshBottomToolbar();
      }
      // Resource canvases are refreshed even when no construction manager exists.
      UiResourceCanvas.refresh();
    }
}

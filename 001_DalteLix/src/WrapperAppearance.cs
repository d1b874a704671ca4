using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The looks of an object: the animator and renderers found under it, and its symbol pivot, which
/// is flipped to face left. Parameter changes and flips are raised so another appearance can mirror
/// them.
/// </summary>
public class WrapperAppearance
{
    public static bool _verbose = false;

    const string visual_pivot = "Visual";
    const string sorting_ui = "UI";
    const string sorting_gameplay = "Gameplay";
    const string sorting_gameplay_foreground = "GameplayForeground";

    protected MonoBehaviour owner;

    Animator animator;

    // Sorting layer and order each renderer had when first found; sorting changes are applied over
    // them and ResetSortingGroup puts them back.
    readonly Dictionary<Renderer, (int layer, int order)> sortingOrigins = new Dictionary<Renderer, (int layer, int order)>();
    int? sortingLayer;
    int sortingOrder;

    class ScriptControl
    {
        public float value;
        public float target;
        public float speed;
    }

    readonly Dictionary<StateIdentifier, ScriptControl> scriptControls = new Dictionary<StateIdentifier, ScriptControl>();

    public Transform pivotSymbol { get; private set; }
    public AppearanceLimbs limbs;
    public readonly AppearanceDebug debug;

    public event Action<string, bool> boolParamUpdated;
    public event Action<string, int> intParamUpdated;
    public event Action<string, float> floatParamUpdated;
    public event Action<string> triggerParamUpdated;
    public event Action<bool> flipped;

    public WrapperAppearance(MonoBehaviour owner)
    {
        this.owner = owner;
        debug = new AppearanceDebug(this);
        fetchLooks();
    }

    /// <summary>
    /// The "Visual" child of root, or root itself when it has none.
    /// </summary>
    public static Transform getVisualPivot(Transform root)
    {
        Transform pivot = root.Find(visual_pivot);
        return pivot != null ? pivot : root;
    }

    /// <summary>
    /// Finds the animator and renderers again, after the content under the owner changed.
    /// </summary>
    public virtual void refetch()
    {
        fetchLooks();
    }

    void fetchLooks()
    {
        pivotSymbol = getVisualPivot(owner.transform);
        animator = owner.GetComponentInChildren<Animator>(true);

        Renderer[] renders = owner.GetComponentsInChildren<Renderer>(true);
        List<Renderer> gone = new List<Renderer>();
        foreach (Renderer render in sortingOrigins.Keys)
        {
            if (render == null || Array.IndexOf(renders, render) < 0) gone.Add(render);
        }
        foreach (Renderer render in gone) sortingOrigins.Remove(render);
        foreach (Renderer render in renders)
        {
            if (!sortingOrigins.ContainsKey(render)) sortingOrigins.Add(render, (render.sortingLayerID, render.sortingOrder));
        }
        applySorting();
    }

    /// <summary>
    /// Back to the authored sorting, without script-driven states or debug tint.
    /// </summary>
    public void reset()
    {
        scriptControls.Clear();
        debug.hide();
        ResetSortingGroup();
    }

    public Animator getAnimator()
    {
        return animator;
    }

    #region parameters

    public void SetBool(string id, bool value)
    {
        if (animator == null) return;
        animator.SetBool(id, value);
        boolParamUpdated?.Invoke(id, value);
    }

    public bool GetBool(string id)
    {
        return animator != null && animator.GetBool(id);
    }

    public void SetInt(string id, int value)
    {
        if (animator == null) return;
        animator.SetInteger(id, value);
        intParamUpdated?.Invoke(id, value);
    }

    public void SetFloat(string id, float value)
    {
        if (animator == null) return;
        animator.SetFloat(id, value);
        floatParamUpdated?.Invoke(id, value);
    }

    public void SetTrigger(string id)
    {
        if (animator == null) return;
        animator.SetTrigger(id);
        triggerParamUpdated?.Invoke(id);
    }

    public bool TriggerExists(string id)
    {
        if (animator == null) return false;
        foreach (AnimatorControllerParameter param in animator.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger && param.name == id) return true;
        }
        return false;
    }

    /// <summary>
    /// Copies this appearance's parameters (triggers aside) and facing onto other.
    /// </summary>
    public void Sync(WrapperAppearance other, string[] ignoredParameters)
    {
        if (other == null) return;

        if (animator != null)
        {
            foreach (AnimatorControllerParameter param in animator.parameters)
            {
                if (ignoredParameters != null && Array.IndexOf(ignoredParameters, param.name) >= 0) continue;

                switch (param.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        other.SetBool(param.name, animator.GetBool(param.name));
                        break;
                    case AnimatorControllerParameterType.Int:
                        other.SetInt(param.name, animator.GetInteger(param.name));
                        break;
                    case AnimatorControllerParameterType.Float:
                        other.SetFloat(param.name, animator.GetFloat(param.name));
                        break;
                }
            }
        }

        other.FlipVisual(IsFlipped);
    }

    public void SetSpeed(float speed)
    {
        if (animator == null) return;
        animator.speed = speed;
    }

    #endregion

    #region states

    int getLayerIndex(string layerName)
    {
        return animator != null ? animator.GetLayerIndex(layerName) : -1;
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(string layerName)
    {
        int layer = getLayerIndex(layerName);
        if (layer < 0) return default;
        return animator.GetCurrentAnimatorStateInfo(layer);
    }

    /// <summary>
    /// Holds the current state of the layer at a normalized time, for example 0.5 for its middle.
    /// </summary>
    public void SetStateProgress(string layerName, float normalizedTime)
    {
        int layer = getLayerIndex(layerName);
        if (layer < 0) return;
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
        animator.Play(info.fullPathHash, layer, normalizedTime);
    }

    /// <summary>
    /// The state's progress moves towards value at speed units a second (see Update), while the
    /// layer is in that state. The first value given is taken at once.
    /// </summary>
    public void SetScriptControlledStateValue(StateIdentifier state, float value, float speed)
    {
        if (!scriptControls.TryGetValue(state, out ScriptControl control))
        {
            control = new ScriptControl() { value = value };
            scriptControls.Add(state, control);
        }
        control.target = value;
        control.speed = speed;
    }

    public void ClearScriptControlledStateValue(StateIdentifier state)
    {
        scriptControls.Remove(state);
    }

    /// <summary>
    /// The value reached and the value aimed at; zeros for a state not driven by script.
    /// </summary>
    public (float value, float target) GetScriptControlledValue(StateIdentifier state)
    {
        if (!scriptControls.TryGetValue(state, out ScriptControl control)) return (0f, 0f);
        return (control.value, control.target);
    }

    /// <summary>
    /// Called each frame by the owner to move the script-driven states.
    /// </summary>
    public void Update()
    {
        float dt = Time.deltaTime;
        foreach (KeyValuePair<StateIdentifier, ScriptControl> pair in scriptControls)
        {
            ScriptControl control = pair.Value;
            control.value = Mathf.MoveTowards(control.value, control.target, control.speed * dt);

            int layer = getLayerIndex(pair.Key.layerName);
            if (layer < 0) continue;
            if (!animator.GetCurrentAnimatorStateInfo(layer).IsName(pair.Key.stateName)) continue;
            animator.Play(pair.Key.stateName, layer, control.value);
        }
    }

    /// <summary>
    /// onEnd runs once the state is reached and has played through once.
    /// </summary>
    public void playTriggerAnimation(string triggerId, string stateName, Action onEnd)
    {
        SetTrigger(triggerId);
        waitForState(stateName, 0, false, onEnd).Forget();
    }

    /// <summary>
    /// onExit runs once the state is reached and then left.
    /// </summary>
    public void playTriggerAnimationAndCbkOnExit(string triggerId, string stateName, int layer, Action onExit)
    {
        SetTrigger(triggerId);
        waitForState(stateName, layer, true, onExit).Forget();
    }

    /// <summary>
    /// Setting the bool on waits for the state to play through once; setting it off waits for the
    /// state to be left.
    /// </summary>
    public void playBoolAnimation(string paramId, bool value, string stateName, int layer, Action onEnd)
    {
        SetBool(paramId, value);
        waitForState(stateName, layer, !value, onEnd).Forget();
    }

    async UniTaskVoid waitForState(string stateName, int layer, bool untilExit, Action onEnd)
    {
        // Without an animator there is nothing to wait for.
        if (animator != null)
        {
            var token = owner.GetCancellationTokenOnDestroy();
            while (!animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName))
            {
                if (await UniTask.NextFrame(token).SuppressCancellationThrow()) return;
            }
            while (true)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
                if (!info.IsName(stateName)) break;
                if (!untilExit && info.normalizedTime >= 1f) break;
                if (await UniTask.NextFrame(token).SuppressCancellationThrow()) return;
            }
        }
        onEnd?.Invoke();
    }

    #endregion

    #region flip

    public bool IsFlipped => pivotSymbol != null && pivotSymbol.localScale.x < 0f;

    /// <summary>
    /// Flipped faces left: the symbol pivot's x scale turns negative.
    /// </summary>
    public void FlipVisual(bool flip)
    {
        if (pivotSymbol == null) return;
        if (flip == IsFlipped) return;

        Vector3 scale = pivotSymbol.localScale;
        scale.x = -scale.x;
        pivotSymbol.localScale = scale;
        flipped?.Invoke(flip);
    }

    #endregion

    #region sorting

    void applySorting()
    {
        foreach (KeyValuePair<Renderer, (int layer, int order)> pair in sortingOrigins)
        {
            if (pair.Key == null) continue;
            pair.Key.sortingLayerID = sortingLayer ?? pair.Value.layer;
            pair.Key.sortingOrder = pair.Value.order + sortingOrder;
        }
    }

    /// <summary>
    /// Added to the authored order of each renderer, so the parts keep their own order.
    /// </summary>
    public void SetSortingOrder(int order)
    {
        sortingOrder = order;
        applySorting();
    }

    public int GetSortingOrger()
    {
        return sortingOrder;
    }

    public void SetSortingLayer(int layerId)
    {
        sortingLayer = layerId;
        applySorting();
    }

    public void SetSortingLayerToUi()
    {
        SetSortingLayer(SortingLayer.NameToID(sorting_ui));
    }

    public void SetSortingLayerToGameplay()
    {
        SetSortingLayer(SortingLayer.NameToID(sorting_gameplay));
    }

    /// <summary>
    /// Off puts the renderers back on their own layers.
    /// </summary>
    public void SetSortingGameplayForeground(bool foreground)
    {
        sortingLayer = foreground ? SortingLayer.NameToID(sorting_gameplay_foreground) : (int?)null;
        applySorting();
    }

    public void ResetSortingGroup()
    {
        sortingLayer = null;
        sortingOrder = 0;
        applySorting();
    }

    #endregion

    public virtual string stringify()
    {
        string r = "animator:" + (animator != null ? animator.name : "none");
        r += " flip?" + IsFlipped;
        r += " sorting:" + (sortingLayer.HasValue ? SortingLayer.IDToName(sortingLayer.Value) : "own") + "+" + sortingOrder;
        r += " renders x" + sortingOrigins.Count;
        if (scriptControls.Count > 0) r += " scripted states x" + scriptControls.Count;
        return r;
    }

    /// <summary>
    /// Tints the sprites of an appearance in a flat color (a dirty tiny, for example) until hidden.
    /// </summary>
    public class AppearanceDebug
    {
        readonly WrapperAppearance appearance;
        readonly Dictionary<SpriteRenderer, Color> origins = new Dictionary<SpriteRenderer, Color>();

        public AppearanceDebug(WrapperAppearance appearance)
        {
            this.appearance = appearance;
        }

        public void setColor(Color color)
        {
            foreach (Renderer render in appearance.sortingOrigins.Keys)
            {
                SpriteRenderer sprite = render as SpriteRenderer;
                if (sprite == null) continue;
                if (!origins.ContainsKey(sprite)) origins.Add(sprite, sprite.color);
                sprite.color = color;
            }
        }

        public void hide()
        {
            foreach (KeyValuePair<SpriteRenderer, Color> pair in origins)
            {
                if (pair.Key != null) pair.Key.color = pair.Value;
            }
            origins.Clear();
        }
    }
}

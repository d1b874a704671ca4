/*
 * Plays a circular cover/reveal screen transition centred on a chosen Transform, driving an
 * Animator whose clips animate the circle through FadeCircleBridge. Requests go through
 * fadeToTransform into coverWorld or revealWorld, which store the target in _cover or _reveal and
 * start one coroutine tracked in coprocFade; a finished cover chains into a pending reveal. A
 * reveal holds the screen black until every component registered through subLock has unregistered.
 * The async and coroutine wrappers finish once isFading reports no running coroutine and no
 * pending target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class CircleFadeTransition : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake overwrites it.
    /// </summary>
    public static CircleFadeTransition instance;
    /// <summary>
    /// Outer fade coroutine; execFade nulls it when its animation ends, which lets the outer
    /// coroutine chain the next fade.
    /// </summary>
    Coroutine coprocFade;

    public bool ShouldCover => lockers.Count > 0;
    public bool IsBlackScreen => fadeAnimator.GetCurrentAnimatorStateInfo(0).IsName(state_black);
    public bool IsEmptyScreen => fadeAnimator.GetCurrentAnimatorStateInfo(0).IsName(state_empty);
    public float AnimationProgress => fadeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    const string state_empty = "visible";
    const string state_black = "black";
    const string state_fade_reveal = "Fade-out";
    const string state_fade_cover = "Fade-in";
    /// <summary>
    /// Values for the reveal argument of the public fade methods.
    /// </summary>
    public const bool REVEAL = true;
    public const bool COVER = false;

    public Transform debugPivot;
    [Header("refs")]
    public Animator fadeAnimator;
    public FadeCircleBridge fadeBridge;
    /// <summary>
    /// Components keeping the screen covered; a reveal waits while any remain. List.Add keeps
    /// duplicates and Remove drops one occurrence, so a component added twice must be removed
    /// twice.
    /// </summary>
    [ReadOnly] List<Component> lockers = new();
    Transform _cover;
    Transform _reveal;

    void Awake()
    {
        instance = this;
        // Starts in the visible state and pushes it to the shader.
        forceVisible();
    }

    public void forceVisible()
    {
        fadeAnimator.Play(state_empty);
        fadeBridge.updateShader();
    }

    void OnValidate()
    {
        if (fadeAnimator == null)
        {
            fadeAnimator = GetComponentInChildren<Animator>();
        }

        if (fadeBridge == null)
        {
            fadeBridge = GetComponentInChildren<FadeCircleBridge>();
        }
    }

    /// <summary>
    /// Pass true to register a locker and false to unregister it; a running execReveal resumes by
    /// itself once the count reaches zero.
    /// </summary>
    public void subLock(Component locker, bool sub)
    {
        if (sub)
        {
            lockers.Add(locker);
        }
        else
        {
            lockers.Remove(locker);
        }

        bool shouldReveal = _reveal != null && lockers.Count <= 0;
        if (!isFading() && shouldReveal)
        {
            revealWorld(_reveal);
        }
    }


    /// <summary>
    /// Finishes only when isFading is false, which after a cover also covers any reveal queued
    /// behind it; onCompletion runs after that.
    /// </summary>
    public async UniTask asyncFadeToTransform(
        Transform pivot,
        bool reveal,
        Action onCompletion = null
    )
    {
        fadeToTransform(reveal, pivot);
        await UniTask.WaitUntil(() => !isFading());
        onCompletion?.Invoke();
    }

    public async UniTask asyncFadeToSelection(bool reveal)
    {
        // Nothing happens when TinySelector has no current selection.
        var tiny = TinySelector.instance.getCurrentTiny();
        if (tiny != null)
        {
            await asyncFadeToTransform(tiny.getPivotUiFader(), reveal);
        }
    }

    public IEnumerator execFadeToSelection(bool reveal)
    {
        var tiny = TinySelector.instance.getCurrentTiny();
        if (tiny != null)
        {
            fadeToTransform(reveal, tiny.getPivotUiFader());
            yield return new WaitUntil(() => !isFading() && _reveal == null);
        }
    }

    /// <summary>
    /// Returns this so calls can be chained.
    /// </summary>
    public CircleFadeTransition fadeToSelection(bool reveal)
    {
        var tiny = TinySelector.instance.getCurrentTiny();
        return fadeToTransform(reveal, tiny.getPivotUiFader());
    }

    CircleFadeTransition fadeToTransform(bool reveal, Transform pivot)
    {
        log("fading to pivot: " + pivot.name + " & reveal ? " + reveal);
        if (reveal)
        {
            return revealWorld(pivot);
        }
        else
        {
            return coverWorld(pivot);
        }
    }

    /// <summary>
    /// Stores the target even while another fade runs, so a reveal requested during a cover is
    /// queued and execCover starts it; a later request before then just replaces the target.
    /// </summary>
    CircleFadeTransition revealWorld(Transform wtr)
    {
        _reveal = wtr;

        log("revealing world x" + lockers.Count);
        bool areAllFading = coprocFade == null;
        bool hasReveal = _reveal != null;
        if (areAllFading && hasReveal)
        {
            coprocFade = StartCoroutine(execReveal());
        }

        return this;
    }

    CircleFadeTransition coverWorld(Transform wtr)
    {
        // Cover requests are dropped, not queued, while a coroutine runs or any target is pending.
        if (isFading())
        {
            return this;
        }

        _cover = wtr;

        log("covering world x" + lockers.Count);
        bool areAllFading = coprocFade == null;
        bool hasTransform = _cover != null;
        if (areAllFading && hasTransform)
        {
            coprocFade = StartCoroutine(execCover());
        }

        return this;
    }

    IEnumerator execCover()
    {
        log(" >> COVER-ING");
        yield return execFade(_cover, state_fade_cover);
        log(" >> COVER-ED");
        fadeAnimator.Play(state_black);
        fadeBridge.updateShader();

        // Cleared before the chain check so isFading can turn false when no reveal is queued.
        _cover = null;

        // execFade has already nulled coprocFade, so a reveal requested during the cover starts
        // here.
        if (_reveal && coprocFade == null)
        {
            coprocFade = StartCoroutine(execReveal());
        }
    }

    IEnumerator execReveal()
    {
        log(" >> REVEAL.tempo");
        // Keeps the screen black until every locker unregisters.
        yield return new WaitUntil(() => lockers.Count <= 0);
        log(" >> REVEAL.do");
        yield return execFade(_reveal, state_fade_reveal);
        log(" >> REVEAL-ED");
        // Snaps to the settled state and refreshes the shader directly, since the bridge's Update
        // only pushes when progress changes.
        fadeAnimator.Play(state_empty);
        fadeBridge.updateShader();

        _reveal = null;

        if (_cover && coprocFade == null)
        {
            coprocFade = StartCoroutine(execCover());
        }
    }


    IEnumerator execFade(
        Transform tarPivot,
        string tarState
    )
    {
        if (tarPivot != null)
        {
            fadeBridge.follow(tarPivot);
            fadeAnimator.Play(tarState);

            // Gives the Animator frames to enter the new state before isAnimating reads it;
            // reading at once could still see the previous state and end the wait early.
            yield return null;
            yield return null;
            yield return null;

            // Ends when the pivot is destroyed or the animator leaves both fade clips.
            while (tarPivot != null && isAnimating())
                yield return null;
        }

        // Also reached when tarPivot is null, so a missing pivot ends the fade at once.
        coprocFade = null;
    }

    /// <summary>
    /// True while a coroutine runs or a cover or reveal target is still pending.
    /// </summary>
    public bool isFading()
    {
        if (coprocFade != null)
        {
            return true;
        }

        if (_reveal != null)
        {
            return true;
        }

        return _cover != null;
    }

    public bool isGoingBlack()
    {
        return fadeAnimator.GetCurrentAnimatorStateInfo(0).IsName(state_fade_cover);
    }

    public bool isGoingEmpty()
    {
        return fadeAnimator.GetCurrentAnimatorStateInfo(0).IsName(state_fade_reveal);
    }

    bool isAnimating()
    {
        if (isGoingBlack())
        {
            return true;
        }

        return isGoingEmpty();
    }

    void log(string msg)
    {
        // Prints only when the menuing section of Terbosity is toggled.
        if (!Terbosity.IsToggled(TerbositySection.menuing))
        {
            return;
        }

        Debug.Log(getStamp() + msg, this);
    }

    [ContextMenu("log")]
    void cmLogStringify()
    {
        Debug.Log(toString());
    }

    string getStamp()
    {
        return Time.frameCount + " <color=yellow>" + GetType() + "</color>      ";
    }

    /// <summary>
    /// Debug dump of coroutine, bridge progress and animator state, printed by the context-menu
    /// entry.
    /// </summary>
    public string toString()
    {
        string msg = string.Empty;
        msg += "\n coroutine ? " + coprocFade;
        msg += "\n progress ? " + fadeBridge.progress;
        msg += "\n black ? " + IsBlackScreen;
        msg += "\n empty ? " + IsEmptyScreen;
        msg += "\n going black ? " + isGoingBlack();
        msg += "\n going empty ? " + isGoingEmpty();
        if (isFading())
        {
            msg += "\n animator norm time ? " + fadeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        else
        {
            msg += "\n not fading";
        }

        return msg;
    }
}

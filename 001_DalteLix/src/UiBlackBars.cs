/*
 * Cinematic black bars that slide in and out by animating the height of every child Image between
 * 0 and barsFullHeight over openingDelay seconds. A four-state machine drives them: Update
 * advances only ACTIVATING and DEACTIVATING, and ChangeState activates the object when opening and
 * deactivates it once it is fully closed. Toggle reverses a running animation from the current
 * height. Visibility changes start the opening or the closing and take or release CommonUiMgr's
 * silence lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBlackBars : TinyObjectUi
{
    public float openingDelay = 0.5f;
    public float barsFullHeight = 180;

    private State state;
    private float elapsedTime;
    private Image[] bars;

    public enum State
    {
        INACTIVE,
        ACTIVATING,
        ACTIVE,
        DEACTIVATING,
    }

    protected override void uiCreate()
    {
        base.uiCreate();
        bars = GetComponentsInChildren<Image>();
        state = State.INACTIVE;
        SetBarsHeight(0);
        // Starts closed at height 0, with the local visibility flag off.
        hide();
    }

    void Update()
    {
        switch (state)
        {
            case State.ACTIVATING:
                UpdateBarsAnim(0, barsFullHeight, State.ACTIVE);
                break;

            case State.DEACTIVATING:
                UpdateBarsAnim(barsFullHeight, 0, State.INACTIVE);
                break;
        }
    }

    public void Toggle()
    {
        switch (state)
        {
            case State.INACTIVE:
                ChangeState(State.ACTIVATING);
                break;
            case State.ACTIVE:
                ChangeState(State.DEACTIVATING);
                break;
            case State.ACTIVATING:
                ChangeState(State.DEACTIVATING);
                // ChangeState zeroes elapsedTime, so this line must come after it. With
                // openingDelay 0.5 and barsFullHeight 180, bars at 120 give (1 - 120/180) * 0.5 ≈
                // 0.167, and the closing lerp resumes at 180 - 180 * 0.333 = 120.
                elapsedTime = (1 - GetBarsHeight() / barsFullHeight) * openingDelay;
                break;
            case State.DEACTIVATING:
                ChangeState(State.ACTIVATING);
                elapsedTime = GetBarsHeight() / barsFullHeight * openingDelay;
                break;
        }

    }

    public void setActivation(bool active)
    {
        // Toggles only when the request differs from the current direction, so repeated calls
        // neither replay the sound nor reverse the animation.
        if (active && (state == State.INACTIVE || state == State.DEACTIVATING) || !active && (state == State.ACTIVE || state == State.ACTIVATING))
        {
            PlaySound();
            Toggle();
        }
    }

    private void PlaySound()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("cinematic-strips");
    }

    private void UpdateBarsAnim(float startHeight, float endHeight, State nextState)
    {
        elapsedTime += Time.deltaTime;
        float currentHeight;
        // Once the full delay has passed, the end height is snapped and the next state is set; for
        // closing, that deactivates the object.
        if (elapsedTime >= openingDelay)
        {
            currentHeight = endHeight;
            ChangeState(nextState);
        }
        else
        {
            currentHeight = Mathf.Lerp(startHeight, endHeight, elapsedTime / openingDelay);
        }
        SetBarsHeight(currentHeight);
    }

    /// <summary>
    /// Replaces the base behaviour: the object is not switched off here, because closing runs
    /// through the animation and ChangeState instead.
    /// </summary>
    protected override void applyVisiblity(bool visibility)
    {

        if (visibility)
        {
            ChangeState(State.ACTIVATING);
            CommonUiMgr.instance.silenceLock.sub(this);
        }
        else
        {
            ChangeState(State.DEACTIVATING);
            CommonUiMgr.instance.silenceLock.unsub(this);
        }
    }

    private void ChangeState(State state)
    {
        this.state = state;
        switch (state)
        {
            case State.INACTIVE:
                base.gameObject.SetActive(false);
                break;
            case State.ACTIVATING:
                elapsedTime = 0;
                base.gameObject.SetActive(true);
                break;
            case State.DEACTIVATING:
                elapsedTime = 0;
                break;
        }
    }

    private void SetBarsHeight(float height)
    {
        for (int i = 0; i < bars.Length; i++)
        {
            ExtRectTransform.setHeight(bars[i].rectTransform, height);
        }
    }

    private float GetBarsHeight()
    {
        return ExtRectTransform.getHeight(bars[0].rectTransform);
    }

    public State GetState()
    {
        return state;
    }
}

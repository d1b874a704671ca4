/*
 * Debug time-scale controls. Releasing the keyboard '=' key starts a fast-forward at scale 5 for 7
 * seconds through a coroutine. Releasing '-' toggles between normal speed and a user speed of 2.
 * On Switch, releasing a shoulder button while both BL and BR are held also toggles. OnGUI briefly
 * shows the current scale and a message in the bottom-right corner, timed in unscaled seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugTimeSpeeder : TiniesObjectUpdateOptIn
{
    /// <summary>
    /// This is the speed toggleUserTimeScale switches to.
    /// </summary>
    private float _user = 2f;
    private float UserSettingsSpeed => _user;
    private Coroutine _speedup;
    const float user_speed_up = 2f;
    const float ffwdSpeed = 5f;
    const float ffwdTime = 7f;

    //-- debugor
    private float showTime = 0f;
    private string showContent=null;

    protected override void setupLate()
    {
        base.setupLate();
        // Keyboard polling is opted in only when a keyboard exists; Switch control goes through
        // the button subscription instead.
        if(TiniesStatics.IsSwitchPlatform)
            TiniesInput.subButtons(true, onButton);
        if(Keyboard.current!=null)
            optin_update();
    }
    [ContextMenu("optin")]
    public void optin()
    {
        Debug.LogWarning("optin<"+this.GetType()+">");
        optin_update();
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TiniesInput.subButtons(false, onButton);
    }
    protected override  void optiUpdate()
    {
        base.optiUpdate();
        updateTimeScalingKeys();
    }
    private void updateTimeScalingKeys()
    {
        if(Keyboard.current == null)
        {
            Debug.LogWarning("can't : no keyboard");
            return;
        }
        if(Keyboard.current.equalsKey.wasReleasedThisFrame)
        {
            Debug.LogWarning("DEBUG:SPEEDUP:CALL");
            tempSpeedUp();
        }
        if(Keyboard.current.minusKey.wasReleasedThisFrame)
        {
            Debug.LogWarning("DEBUG:SPEEDUP:USER");
            toggleUserTimeScale();
        }
    }
    private void tempSpeedUp()
    {
        // The stored handle blocks a second fast-forward while one is already running.
        if(_speedup!=null)
            return;
        _speedup = StartCoroutine(execTempSpeedUp());
    }
    private void toggleUserTimeScale()
    {
        // Any scale above 1 goes back to 1, anything else goes to the user speed: 1 becomes 2, 2
        // becomes 1, and 5 during fast-forward becomes 1.
        Time.timeScale = Time.timeScale>1f ? 1f : UserSettingsSpeed;
        Debug.LogWarning("DEBUG:TIMESCALE\t\t"+Time.timeScale);
        // user_speed_up is passed here as the display time, so the message shows for 2 seconds.
        showDebug("debug.user "+(Time.timeScale==1f?"OFF":"ON"),user_speed_up);
    }

    private IEnumerator execTempSpeedUp()
    {
        Time.timeScale = ffwdSpeed;
        Debug.LogWarning($"FFWD:START:{Time.timeScale}\tFFWD {ffwdTime}secs");
        showDebug("debug.ffwd:"+Time.timeScale+":"+ffwdTime,user_speed_up);
        // WaitForSeconds uses scaled time, so at scale 5 the 7 seconds pass in about 1.4 real
        // seconds, and changing the scale meanwhile changes the real length.
        yield return new WaitForSeconds(ffwdTime);
        Debug.LogWarning($"FFWD:STOP:NORMAL SPEED");
        Time.timeScale = 1f;
        // Clearing the handle lets the next '=' start a new fast-forward.
        _speedup = null;
    }

    private void showDebug(string msg, float time=2f)
    {
        showContent = msg;
        showTime = time;
        Debug.Log(showContent);
    }
    /// <summary>
    /// A 100 by 50 box anchored to the bottom-right corner.
    /// </summary>
    private Rect debugRect=>new Rect(Screen.width-100,Screen.height-50,100,50);
    private void OnGUI()
    {
        if(showTime>0)
        {
            // The countdown uses unscaled time, so the label lasts the same real time at any time
            // scale.
            showTime-=Time.unscaledDeltaTime;
            if(!string.IsNullOrEmpty(showContent))
                GUI.Label(debugRect,Time.timeScale+":"+showContent);
        }
    }

    //switch control
    private bool left, right;
    public void onButton(InputButtons type, bool status)
    {
        // This runs before the new status is stored. Holding BL then BR and releasing either one
        // toggles once, and the released side is then cleared.
        if(!status && left && right)
        {
            toggleUserTimeScale();
        }
        switch(type)
        {
                case InputButtons.BL:
                    left = status;
                    break;
                case InputButtons.BR:
                    right = status;
                    break;
        }
    }
}

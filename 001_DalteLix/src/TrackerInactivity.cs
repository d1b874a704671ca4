/*
 * Tracks left-stick inactivity and fires timeout callbacks for each subscribed owner. While
 * selected it opts into updates at Frequency; each update without stick input adds a freqToTime
 * step to a shared timer, and each timeout fires once after the timer passes its target. Input
 * after idle time resets the timer and rewinds every timeout so it can fire again. Nothing is
 * processed while the selector has no current tiny.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class TrackerInactivity : TiniesObjectUpdateOptIn, ISelectableAbsorb, ISelectableJoy {
    /// <summary>
    /// Set in build, so the last tracker built is the one this reference points to.
    /// </summary>
    public static TrackerInactivity instance;

    /// <summary>
    /// Accumulated idle time; a value at zero or below means no idle time has built up.
    /// </summary>
    [SerializeField, ReadOnly] private float timer;
    public ActivityInfo activity = new ActivityInfo();

    /// <summary>
    /// Invoked with true when input resumes after idle time, and with false on the first idle
    /// update of an idle stretch.
    /// </summary>
    public Action<bool> OnActivityChanged;

    /// <summary>
    /// One timeout per owner object, keyed by that owner.
    /// </summary>
    private Dictionary<UnityEngine.Object, TimeoutCouple> candidates = new Dictionary<UnityEngine.Object, TimeoutCouple>();

    [Serializable]
    public class ActivityInfo
    {
        public Vector2 joyLeft;

        public bool HasActivity {
            get
            {
                // Any non-zero stick vector counts as activity, however small.
                if (joyLeft.sqrMagnitude != 0) {
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// One owner's timeout: it fires its callback once when the timer passes the target, then stays
    /// quiet until it is rewound.
    /// </summary>
    public class TimeoutCouple {
        Action onTimeout;
        float targetTime;
        bool timedout;

        public TimeoutCouple(float tmOut, Action onOut)
        {
            onTimeout = onOut;
            timedout = false;
            targetTime = tmOut;
        }

        public void OnRewind() {
            timedout = false;
        }

        public void UpdTimeout(float time) {
            if (timedout)
            {
                return;
            }

            // The comparison is strict, so a timer exactly at the target does not fire yet.
            if (time > targetTime) {
                OnTimeout();
            }
        }

        public void OnTimeout() {
            // Stops a direct call after the timeout from invoking the callback a second time.
            if (timedout)
            {
                Debug.LogWarning("already timedout ?");
                return;
            }
            timedout = true;
            onTimeout?.Invoke();
        }
    }

    protected override bool isVerbose()
    {
        return base.isVerbose();
    }

    public bool IsSelectable()
    {
        return true;
    }

/// <summary>
/// optin FREQ, in Hz
/// </summary>
    uint Frequency { get => 10; }

    public bool isAbsorb()
    {
        return false;
    }

    protected override void build()
    {
        base.build();
        instance = this;
    }

    protected override void setupLate()
    {
        base.setupLate();
        // Queues this tracker with the selector; updates start only when onSelected runs.
        TinySelector.instance.queueSelection(this, false);
    }

    public void restartTimer() {
        // Returns early when no idle time has built up, so timeouts are rewound only after the
        // timer has advanced.
        if (timer <= 0)
        {
            return;
        }
        timer = 0;
        foreach (var pair in candidates)
        {
            pair.Value.OnRewind();
        }
    }

    public void sub(UnityEngine.Object owner, Action onTimeout, float timeoutTime) {
        // The timeout is raised to at least the period freqToTime gives for Frequency, so a
        // shorter request still waits one update.
        timeoutTime = Mathf.Max(freqToTime(Frequency), timeoutTime);

        TimeoutCouple cplnew;
        // An owner that is already subscribed keeps its existing timeout and callback; only the
        // timer restart below applies.
        if (candidates.ContainsKey(owner))
        {
            cplnew = candidates[owner];
        }
        else {
            cplnew = new TimeoutCouple(timeoutTime, onTimeout);
            candidates.Add(owner, cplnew);
        }
        // The restart resets idle time for every subscriber, not only for this owner.
        restartTimer();
    }

    public void unsub(UnityEngine.Object owner) {
        // Owners that are not subscribed are ignored.
        if (candidates.ContainsKey(owner)) {
            candidates.Remove(owner);
        }
    }

    public void onJoyLeft(Vector2 value)
    {
        // Only stores the latest stick value; optiUpdate reads it on its next update.
        activity.joyLeft = value;
    }

    public void onJoyRight(Vector2 value)
    {
    }

    /// <summary>
    /// The timer is stuck while a selector exists with no current tiny; with no selector at all it
    /// is not stuck.
    /// </summary>
    bool isTimerStuck() {
        if (TinySelector.instance == null)
        {
            return false;
        }

        return TinySelector.instance.getCurrentTiny() == null;
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();

        if (candidates == null) {
            return;
        }

        // While stuck, neither activity nor idle time is processed, so the timer keeps its value.
        if (isTimerStuck())
        {
            return;
        }

        if (activity.HasActivity)
        {
            // The reset happens only after idle time has built up, so continuous input raises the
            // true event once per idle stretch.
            if (timer > 0)
            {
                OnActivityChanged?.Invoke(true);
                restartTimer();
            }
        }
        else {
            // This runs before the first increment, so the false event marks the start of an idle
            // stretch.
            if (timer <= 0) {
                OnActivityChanged?.Invoke(false);
            }
            var freq_sec = freqToTime();
            timer += freq_sec;

            //manage timeout
            foreach (var pair in candidates)
            {
                // Each timeout is compared with the shared timer, so owners with targets 1 and 3
                // fire after 1 and 3 units of idle time.
                pair.Value.UpdTimeout(timer);
            }
        }
    }

    public void onSelected()
    {
        // Idle time is reset before opting in at Frequency, so a new selection starts from zero.
        restartTimer();
        optin_update(Frequency);
    }

    public void onUnselected()
    {
        // Stops updates; the timer keeps its value until the next selection resets it.
        optout_update();
    }

    [ContextMenu("force VERY LATE")]
    public void forceVeryLate() {
        // Pushes the timer far past typical timeouts, so the next idle update fires pending
        // timeouts whose targets are below it.
        timer = 999999;
    }

    /// <summary>
    /// Adds the frequency, the timer, the stuck status and the number of subscribers to the base
    /// text.
    /// </summary>
    public override string stringify()
    {
        string txt = base.stringify();
        txt += "\nFrequency:" + Frequency;
        txt += "\ntime?" + timer;
        txt += stringifyFormatStatus(isTimerStuck(), "timer.stuck");

        if (candidates.Count <= 0)
        {
            txt += "\nNO CANDIDATES";
        }
        else {
            txt += "\ncandidates x"+ candidates.Count;
        }

        return txt;
    }
}

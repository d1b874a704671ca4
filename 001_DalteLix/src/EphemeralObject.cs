/*
 * Counts down a lifetime for its owning brain on a coroutine that runs on that owner, and
 * dematerializes the owner when the time runs out. The countdown advances only while the owner is
 * materialized and not selected. Whenever that stops being true, the coroutine waits until it
 * holds again and then restarts from the full target time. flagEphemeral sets the target and
 * restarts the coroutine, and stop zeroes the time and halts it.
 */
using System.Collections;
using UnityEngine;
using static UnityEngine.Debug;
using static UnityEngine.Time;


public class EphemeralObject {

    private BrainBase owner;

    float ephemeralTime;
    Coroutine thread;

    /// <summary>
    /// thread is not cleared when the route ends on its own, so after a timeout it is the
    /// non-positive time that makes this false.
    /// </summary>
    public bool isRunning() => thread != null && ephemeralTime > 0;
    /// <summary>
    /// The target stays at -1 until flagEphemeral sets it.
    /// </summary>
    float ephTimeTarget = -1;

    public EphemeralObject(BrainBase owner) {
        this.owner = owner;
    }

    public void flagEphemeral(float time) {
        ephTimeTarget = time;
        resetTimer();

        if (thread != null) {
            owner.StopCoroutine(thread);
        }

        thread = owner.StartCoroutine(ephRecyclingRoute());
    }
    public void resetTimer() {
        ephemeralTime = ephTimeTarget;
        log("reset.timer");
    }

    public string stringify() => thread == null ? "off" : ephemeralTime.ToString();

    public void stop() {
        ephemeralTime = 0;
        if (thread != null) {
            owner.StopCoroutine(thread);
        }
        thread = null;
    }

    bool isCooling() => owner.isMaterialized() && !owner.isSelected();

    IEnumerator ephRecyclingRoute() {

        log("started @time ? " + ephemeralTime);

        resetTimer();

        // With a 3 s target at 60 fps, deltaTime is about 0.0167, so roughly 180 cooling frames
        // pass before timeout.
        while (ephemeralTime > 0) {

            if (!isCooling()) {
                Log("stopped cooling");
                while (!isCooling()) {
                    yield return null;
                }
                // Any pause in cooling, such as the owner being selected, restarts the countdown
                // from the full target instead of resuming it.
                resetTimer();
            }

            float t_pred = ephemeralTime - deltaTime;

            // This is true on only one frame, the one where the remaining time drops below one
            // second.
            if (ephemeralTime > 1 && t_pred < 1) {
                Log(owner.name + " cooling@ -1sec");
            }

            ephemeralTime = t_pred;
            yield return null;
        }
        
        log("<color=orange>timeout</color>");

        if (owner.isMaterialized()) {
            log(owner.name + "demat");
            owner.dematerialize();
        }
    }
    
    void log(string msg) => Log(owner.name + ".eph :    " + msg, owner);

}

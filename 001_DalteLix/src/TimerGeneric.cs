using System;
using UnityEngine;

public class TimerGeneric
{
  [SerializeField] float duration = -1f;
  [SerializeField] float timer = -1f;

  /// <summary>
  /// je configure au chrono, mais je ne pars pas encore.
  /// </summary>
  bool _running;
  Action onTimeout;
  CircleTimer _uiTimer;

  public TimerGeneric setup(float targetTime, Action cbTimeout){
    this.duration = targetTime;
    // Callbacks are added with +=, so calling setup again stacks the callbacks.
    this.onTimeout += cbTimeout;
    this.duration = targetTime;
    return this;
  }

  public TimerGeneric start(){
    timer = duration;
    _running = true;
    return this;
  }


  public void pause(){
    // This toggles the state, so a second call resumes the timer.
    _running = !_running;
  }

  public void stop(){
    _running = false;
    timer = -1f;
  }


  public void update(float time){
    if (!_running){
      return;
    }
    countdown(time);
  }

  void countdown(float time){

    bool timingOutL = timer>0f;

    // The countdown subtracts from timer, so duration stays the configured target and
    // isTimingOut follows the countdown.
    timer -= time;

    // The timeout fires once: timer is clamped to 0, and on later calls timingOutL is false.
    if (timer<0f&&timingOutL){
      timer = 0f;
      onTimeout?.Invoke();
    }
  }

  public bool isTimingOut(){
    return timer>0f;
  }

  public bool timeoutThisFrame(){
    return timer==0f;
  }
}

/*
 * Moves the inherited progress toward a target of 0 or 1 at one full sweep per duration, times a
 * time scale. Play and Rewind set that target and call Enable(true). Update steps progress each
 * frame, and when it arrives it loops, reverses, or, for OneShot, clears playing and calls
 * Enable(false). The async variants wait on that flag.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Animotion {
  [ExecuteInEditMode]
  public class ClipAnimotionController : AnimotionController {
    public enum Type {
      OneShot, Loop, PingPong
    }

    [MinAttribute(0.01f), SerializeField] private float _duration = 1f;
    [Eval("_duration", "1/{}"), SerializeField] private float speed;
    public float duration {
      get => _duration;
      set {
        // Clamped like ComputeSpeed. speed is recomputed on every set because Update reads only
        // speed, never duration.
        _duration = Mathf.Max(value, 0.01f);
        speed = ComputeSpeed(_duration);
      }
    }

    private float timeScale = 1f;

    public Type type;
    private bool playing;
    private float progressTarget;

    protected override void Awake() {
      base.Awake();
      if (startEnabled) Play();
    }
    
    public override void Reset() {
      base.Reset();
      
      playing = false;
      // Only the target is reset here; progress itself is left to base.Reset.
      progressTarget = 1f;

      speed = ComputeSpeed(duration);
    }
    /// <summary>
    /// Example: a duration of 0.25 gives 4 progress units per second, so a sweep from 0 to 1 takes
    /// 0.25 s at timeScale 1.
    /// </summary>
    private float ComputeSpeed(float duration) => 1f / Mathf.Max(duration, 0.01f);
    public void SetTimeScale(float value) => timeScale = value;
    public void SetProgress(float progress) => this.progress = progress;
    
    public UniTask PlayAsync() {
      Play();
      return UniTask.WaitUntil(() => !playing);
    }
    public UniTask PlayAsync(System.Threading.CancellationToken token) {
      Play();
      return UniTask.WaitUntil(() => !playing, cancellationToken: token);
    }
    public void Play() {
      playing = true;
      progressTarget = 1f;
      Unpause();
    }
    
    
    public UniTask RewindAsync() {
      Rewind();
      return UniTask.WaitUntil(() => !playing);
    }

    public UniTask RewindAsync(System.Threading.CancellationToken token) {
      Rewind();
      return UniTask.WaitUntil(() => !playing, cancellationToken: token);
    }

    public void Rewind() {
      playing = true;
      progressTarget = 0f;
      Unpause();
    }

    public void Pause() => Enable(false);
    public void Unpause() => Enable(true);
    public bool IsPlaying() => playing;
    
    
    private void Update() {
      // MoveTowards never overshoots, so progress lands exactly on the target and the equality
      // check below can fire.
      progress = Mathf.MoveTowards(progress, progressTarget, speed * Time.deltaTime * timeScale);
      if (progress == progressTarget) OnAnimationOver();
    }
    
    private void OnAnimationOver() {
      // Only the default branch clears playing, so PlayAsync and RewindAsync on Loop or PingPong
      // finish only through cancellation.
      switch (type) {
        case Type.Loop:
          progress = 0f;
          progressTarget = 1f;
          break;
        case Type.PingPong:
          progressTarget = progressTarget == 0f ? 1f : 0f;
          break;
        default:
          playing = false;
          Enable(false);
          break;
      }
    }
  }
}

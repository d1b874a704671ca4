// Stand-in for FMODUnity's StudioEventEmitter, EventReference and ParamRef: the emitter plays and stops on its triggers and keeps its parameters; no sound is made.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public enum EmitterGameEvent
    {
        None,
        ObjectStart,
        ObjectDestroy,
        TriggerEnter,
        TriggerExit,
        TriggerEnter2D,
        TriggerExit2D,
        CollisionEnter,
        CollisionExit,
        CollisionEnter2D,
        CollisionExit2D,
        ObjectEnable,
        ObjectDisable,
        ObjectMouseEnter,
        ObjectMouseExit,
        ObjectMouseDown,
        ObjectMouseUp
    }

    [Serializable]
    public struct EventReference
    {
        public string Path;

        internal bool IsNull => string.IsNullOrEmpty(Path);
    }

    [Serializable]
    public class ParamRef
    {
        public string Name;
        public float Value;
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public bool AllowFadeout = true;
        public bool TriggerOnce = false;
        public ParamRef[] Params = new ParamRef[0];

        EventInstance instance;
        bool hasTriggered;
        readonly List<ParamRef> cachedParams = new List<ParamRef>();

        public EventInstance EventInstance => instance;

        public EventDescription EventDescription => new EventDescription(EventReference.Path);

        protected virtual void Start()
        {
            HandleGameEvent(EmitterGameEvent.ObjectStart);
        }

        void OnEnable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectEnable);
        }

        void OnDisable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDisable);
        }

        protected virtual void OnDestroy()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDestroy);
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.IMMEDIATE);
                instance.release();
            }
        }

        /// <summary>
        /// Only ObjectStart, ObjectEnable, ObjectDisable and ObjectDestroy reach this stub; the
        /// trigger, collision and mouse events that FMODUnity's emitter answers never play or stop
        /// it here.
        /// </summary>
        void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent)
            {
                Play();
            }
            if (StopEvent == gameEvent)
            {
                Stop();
            }
        }

        public void Play()
        {
            if (TriggerOnce && hasTriggered)
            {
                return;
            }
            if (EventReference.IsNull)
            {
                return;
            }
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(EventReference);
            }
            foreach (ParamRef param in Params)
            {
                instance.setParameterByName(param.Name, param.Value);
            }
            foreach (ParamRef param in cachedParams)
            {
                instance.setParameterByName(param.Name, param.Value);
            }
            instance.start();
            hasTriggered = true;
        }

        public void Stop()
        {
            if (instance.isValid())
            {
                instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
                instance.release();
                instance = default;
            }
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            ParamRef cached = cachedParams.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (cached == null)
            {
                cached = new ParamRef { Name = name };
                cachedParams.Add(cached);
            }
            cached.Value = value;
            if (instance.isValid())
            {
                instance.setParameterByName(name, value, ignoreseekspeed);
            }
        }

        public bool IsPlaying()
        {
            if (instance.isValid())
            {
                instance.getPlaybackState(out PLAYBACK_STATE playbackState);
                return playbackState != PLAYBACK_STATE.STOPPED;
            }
            return false;
        }
    }
}

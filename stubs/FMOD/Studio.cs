// Stand-in for the FMOD Studio API (namespaces FMOD, FMOD.Studio): handles that keep volume, pause, parameters and playback state; no sound is made.
using System;
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    internal sealed class EventHandle
    {
        public bool released;
        public bool paused;
        public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
    }

    internal sealed class MixerHandle
    {
        public string path;
        public float volume = 1f;
    }

    public struct EventInstance
    {
        internal EventHandle handle;

        internal EventInstance(EventHandle handle)
        {
            this.handle = handle;
        }

        public bool isValid()
        {
            return handle != null && !handle.released;
        }

        public RESULT start()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // Goes straight to PLAYING; in FMOD a started event reports STARTING until it has
            // begun.
            handle.state = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // The mode is ignored: the state becomes STOPPED at once, where FMOD's ALLOWFADEOUT
            // passes through STOPPING first.
            handle.state = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // Release also stops the event here; in FMOD a released event plays on and is
            // destroyed once it stops.
            handle.released = true;
            handle.state = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? handle.state : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT keyOff()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.paused = paused;
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // An unknown name gives 0 and OK here; FMOD returns an error for a parameter the event
            // does not have.
            handle.parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        internal string path;

        internal EventDescription(string path)
        {
            this.path = path;
        }

        public RESULT getPath(out string path)
        {
            path = this.path ?? "";
            return path.Length > 0 ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct Bus
    {
        internal MixerHandle handle;

        internal Bus(MixerHandle handle)
        {
            this.handle = handle;
        }

        public bool isValid()
        {
            return handle != null;
        }

        public RESULT setVolume(float volume)
        {
            if (handle == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = handle == null ? 0f : handle.volume;
            return handle == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT stopAllEvents(STOP_MODE stopmode)
        {
            if (handle == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // Only the master bus stops anything in this stub, and it stops every instance; on any
            // other bus nothing stops, unlike FMOD.
            if (handle.path.TrimEnd('/').Equals("bus:", StringComparison.OrdinalIgnoreCase))
            {
                FMODUnity.RuntimeManager.StopAllInstances();
            }
            return RESULT.OK;
        }
    }

    public struct VCA
    {
        internal MixerHandle handle;

        internal VCA(MixerHandle handle)
        {
            this.handle = handle;
        }

        public bool isValid()
        {
            return handle != null;
        }

        public RESULT setVolume(float volume)
        {
            if (handle == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = handle == null ? 0f : handle.volume;
            return handle == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct System
    {
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            FMODUnity.RuntimeManager.s_GlobalParameters[name] = value;
            return RESULT.OK;
        }

        public RESULT setParameterByNameWithLabel(string name, string label, bool ignoreseekspeed = false)
        {
            FMODUnity.RuntimeManager.s_GlobalLabels[name] = label;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            FMODUnity.RuntimeManager.s_GlobalParameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        public RESULT getVCA(string path, out VCA vca)
        {
            vca = FMODUnity.RuntimeManager.GetVCA(path);
            return RESULT.OK;
        }
    }
}

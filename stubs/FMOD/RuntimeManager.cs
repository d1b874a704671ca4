// Stand-in for FMODUnity's RuntimeManager: banks count as loaded, global parameters, buses and VCAs keep their values by name; no sound is made.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.StandIn;

namespace FMODUnity
{
    public class RuntimeManager : MonoBehaviour
    {
        internal static readonly Dictionary<string, float> s_GlobalParameters = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, string> s_GlobalLabels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, MixerHandle> s_Buses = new Dictionary<string, MixerHandle>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, MixerHandle> s_VCAs = new Dictionary<string, MixerHandle>(StringComparer.OrdinalIgnoreCase);
        static readonly List<EventHandle> s_Instances = new List<EventHandle>();

        static RuntimeManager()
        {
            Engine.Resetting += () =>
            {
                s_GlobalParameters.Clear();
                s_GlobalLabels.Clear();
                s_Buses.Clear();
                s_VCAs.Clear();
                s_Instances.Clear();
            };
        }

        /// <summary>
        /// Always true in this stub; FMODUnity reports whether the banks have finished loading.
        /// </summary>
        public static bool HaveAllBanksLoaded => true;

        public static FMOD.Studio.System StudioSystem => default;

        public static EventInstance CreateInstance(EventReference eventReference)
        {
            EventHandle handle = new EventHandle();
            s_Instances.RemoveAll(h => h.released);
            s_Instances.Add(handle);
            return new EventInstance(handle);
        }

        /// <summary>
        /// The position is ignored here; FMODUnity places the one-shot there.
        /// </summary>
        public static void PlayOneShot(EventReference eventReference, Vector3 position = default)
        {
            EventInstance instance = CreateInstance(eventReference);
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path)
        {
            // An unknown path makes a new bus here, where FMODUnity throws BusNotFoundException.
            return new Bus(GetMixer(s_Buses, path));
        }

        public static VCA GetVCA(string path)
        {
            return new VCA(GetMixer(s_VCAs, path));
        }

        static MixerHandle GetMixer(Dictionary<string, MixerHandle> mixers, string path)
        {
            if (!mixers.TryGetValue(path, out MixerHandle handle))
            {
                handle = new MixerHandle { path = path };
                mixers[path] = handle;
            }
            return handle;
        }

        internal static void StopAllInstances()
        {
            foreach (EventHandle handle in s_Instances)
            {
                new EventInstance(handle).stop(STOP_MODE.IMMEDIATE);
            }
        }
    }
}

// Stand-in for FMODUnity's Settings, Platform and TriStateBool: the settings asset as TiniesVerboseBoot reads it (no platform listed).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace FMODUnity
{
    public enum TriStateBool
    {
        Disabled,
        Enabled,
        Development
    }

    public abstract class Platform : ScriptableObject
    {
        public TriStateBool LiveUpdate = TriStateBool.Disabled;
    }

    public class Settings : ScriptableObject
    {
        static Settings instance;

        public List<Platform> Platforms = new List<Platform>();
        public int LiveUpdatePort = 9264;

        static Settings()
        {
            Engine.Resetting += () => instance = null;
        }

        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<Settings>("FMODStudioSettings");
                    if (instance == null)
                    {
                        instance = CreateInstance<Settings>();
                    }
                }
                return instance;
            }
        }
    }
}

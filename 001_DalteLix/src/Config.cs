/*
 * Game.config creates one GameConfiguration on first read and returns that same instance
 * afterwards, so every caller shares one set of rules, and its constructor sets the lost-tinies
 * treatment to Kill.
 */
using UnityEngine;

/// <summary>
/// GameConfiguration for quicker tweaking of rules
/// </summary>
public static class Game
{
    static GameConfiguration _config;

    /// <summary>
    /// GameConfiguration for quicker tweaking of rules
    /// </summary>
    public static GameConfiguration config
    {
        get
        {
            if (_config == null)
            {
                _config = new GameConfiguration();
            }
            return _config;
        }
    }
}

public class GameConfiguration : ScriptableObject
{
    public enum LostTiniesTreatment 
    { 
        Rescue, 
        Kill, 
        Ignore
    }

    [SerializeField]
    LostTiniesTreatment _lostTiniesTreatment;

    public LostTiniesTreatment lostTiniesTreatment { get { return _lostTiniesTreatment; } }

    public GameConfiguration() 
    {
        // The shared instance built by Game.config therefore reports Kill from
        // lostTiniesTreatment.
        _lostTiniesTreatment = LostTiniesTreatment.Kill;
    }
}

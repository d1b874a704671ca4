using UnityEngine;

namespace debugor {
    /// <summary>
    /// Holds the version label of the FMOD banks built with the game.
    /// </summary>
    public class FmVersionShow : MonoBehaviour {
        public string fmVersion;
    }
}

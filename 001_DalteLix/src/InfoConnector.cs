/*
 * Wraps a miome signature and derives the destination, the biome and the village and gym flags
 * from it.
 */
using UnityEngine;


/// <summary>
/// minimal data for connector mesh
/// > origin miome
/// </summary>
[System.Serializable]
public class InfoConnector
{
    [SerializeField] MiomeSignature miomeSignature;

    public string Miome => miomeSignature.miome;

    /// <summary>
    /// Creates an empty signature so that setupMiomeSignature and the getters have an object to
    /// work on.
    /// </summary>
    public InfoConnector()
    {
        if(miomeSignature==null){
            miomeSignature = new MiomeSignature();
        }
    }

    public InfoConnector setupMiomeSignature(string sceneName)
    {
        miomeSignature.injectMiomeUid(sceneName);
        return this;
    }

    public string Destination => miomeSignature.miome;

    public string Biome {
        get {
            if(miomeSignature == null){
                Debug.LogError("no miome signature serialized ?");
            }
            return miomeSignature.Biome;
        }
    }

    /// <summary>
    /// Plain substring tests on the biome, so any biome whose name contains "village" counts as a
    /// village.
    /// </summary>
    public bool IsGym => Biome.Contains("gyms");
    public bool IsVillage => Biome.Contains("village");

    public bool hasTarget() => !string.IsNullOrEmpty(Destination);

    public virtual string stringify()
    {
        return miomeSignature.GetSUIDBuffered(false);
    }
}

/*
 * Component holding three identity spawners assigned in the inspector, each exposed through a
 * read-only property, so other code can read them but not reassign them.
 */
using UnityEngine;

public class LanravexSpawnerIdentity : MonoBehaviour
{
    [SerializeField] private TicoutSpawnObjectByIdentity merlieA_spawner;
    [SerializeField] private TicoutSpawnObjectByIdentity merlieB_spawner;
    [SerializeField] private TicoutSpawnObjectByIdentity merlieC_spawner;

    public TicoutSpawnObjectByIdentity MerlieA_spawner => merlieA_spawner;
    public TicoutSpawnObjectByIdentity MerlieB_spawner => merlieB_spawner;
    public TicoutSpawnObjectByIdentity MerlieC_spawner => merlieC_spawner;
}

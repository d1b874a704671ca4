/*
 * Spawns a tiny chosen by job identity at an optional spawn point, and can hand the spawned object
 * back to an FSM variable once the ticout is done.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalteLix.Tico;
using fwp.localizator;

public class TicoutMakerSpawnTinyByIdentity : FsmStateTicoutAction
{
    public string tinyJob;
    public TinyJobSelector identity;
    [ObjectType(typeof(Transform))]
    public FsmObject spawnPoint;
    [UIHint(UIHint.Variable)]
    public FsmGameObject spawnedTiny;
    /// <summary>
    /// Kept so that OnTicoutDone can read the spawned object from the same ticout.
    /// </summary>
    private TicoutSpawnObjectByIdentity _spawner;
    public bool makePlayable;
    public bool forceDuplicate;
    protected override Ticout CreateTicout()
    {
        if (!string.IsNullOrEmpty(tinyJob))
            TiniesCoreLogs.logInte("DEPRECATED: spawn by identity should use 'identity' field, NOT tinyJob ; armless");

        // The identity selector takes precedence over the older tinyJob string, which is used only
        // when no selector is set.
        string sJob = identity != null ? identity.identity : tinyJob;

        log("id:"+sJob+" playable:"+makePlayable +" duplicate:"+forceDuplicate);

        Transform tSpawnPoint = spawnPoint.Value as Transform;
        if (tSpawnPoint != null) {
            log("spawn.point: "+ tSpawnPoint.name, tSpawnPoint);
        }
        
        _spawner = new TicoutSpawnObjectByIdentity
        {
            identity = new TinyIdentity
            {
                meta = MetaType.tiny,
                sub = sJob
            },
            spawnPoint = tSpawnPoint,
            makePlayable = makePlayable,
            forceDuplicate = forceDuplicate
        };
        return _spawner;
    }

    protected override void OnTicoutDone()
    {
        // The result is written only when the field is bound to an FSM variable.
        if (spawnedTiny != null && !spawnedTiny.IsNone) {
            spawnedTiny.Value = _spawner.ObjGameobject;
        }
        base.OnTicoutDone();
    }
}

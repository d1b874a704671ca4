/*
 * Snaps to the target using the extra arguments 100 and 30, and syncs with targetAppearance while
 * the state lasts. Exit stops the sync before unsnapping.
 */
using UnityEngine;

public class MastaSynchronizedSnapedAI : MachinaState
{
    private KappaToSnap kappaToSnap;
    private KappaToSynchronize kappaToSynchronize;

    public Transform target { get; set; }
    public WrapperAppearance targetAppearance { get; set; }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitAction(ref kappaToSnap);
        this.InitAction(ref kappaToSynchronize);

        if ( target != null )
        {
            kappaToSnap?.SnapTo(target, 100, 30);
        }

        // The sync is requested even when target is null.
        kappaToSynchronize?.SyncWith( targetAppearance );
    }

    public override void OnExit()
    {
        base.OnExit();

        kappaToSynchronize?.StopSync();
        kappaToSnap?.Unsnap();
    }
}

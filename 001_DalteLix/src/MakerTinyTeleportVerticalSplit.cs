/*
 * Places the GameObject held in spawnedTiny at the spawn point on the same side of a vertical
 * reference line as the currently selected tiny. It logs a warning and finishes without moving
 * anything when either tiny is missing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerTinyTeleportVerticalSplit : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    public FsmGameObject spawnedTiny;

    public Transform spawnWest;
    public Transform spawnEast;
    public Transform verticalRef;

    public override void OnEnter()
    {
        base.OnEnter();

        if (spawnedTiny.Value == null)
        {
            Debug.LogWarning("no ref tiny, can't solve");
            Finish();
            return;
        }


        BrainCritterTiny tinyRef = TinySelector.instance.getCurrentTiny();
        if (tinyRef == null)
        {
            Debug.LogWarning("no active selection, can't solve");
            Finish();
            return;
        }

        Transform correctSpawn = null;
        // Positive means the current tiny lies west of the reference. Example: reference at x 10
        // and tiny at x 4 gives 6, so the west spawn is used; tiny at x 12 gives -2, so the east
        // spawn is used.
        float distOvertime = verticalRef.position.x - tinyRef.positionX;
        if (distOvertime > 0)
        {
            correctSpawn = spawnWest;
        }
        else if (distOvertime < 0)
        {
            correctSpawn = spawnEast;
        }

        this.spawnedTiny.Value.transform.position = correctSpawn.position;

        Finish();
    }
}

/*
 * A hatch that unfolds a ladder by swapping a default static ladder for an active one. The open or
 * closed state is kept in a door save blob. On materialize the saved state is replayed: open
 * applies the opened layout, closed restores the static ladder. openHatch is the player-triggered
 * path and also plays a kick animation on the current tiny and a sound. In slide-down mode,
 * opening instead casts downward for ground, and the active ladder moves there over the following
 * frames.
 */
using static FmodWrapper;
using fwp.save;
using UnityEngine;

public class OisterHatchLadder : OisterBase, iTiniesSavable
{
    public enum HatchLadderMode
    {
        popOn,
        slideDown,
        grow,
    }
    public HatchLadderMode mode;
    [Tooltip("l'echelle qui se deplie")]
    public OisterLadder ladderActive;

    [Tooltip("l'echelle qui est présente par defaut")]
    public OisterLadder ladderStatic;

    public DataDetection groundDetection;

    private Vector3 destination = Vector3.zero;

    private TaveDoor Save => SaveBlob as TaveDoor;
    public override iTinyBlob createBlob()
    {
        return new TaveDoor(this);
    }

    /// <summary>
    /// Counts as unfolded only when the static ladder is gone and the active one is materialized.
    /// </summary>
    public bool IsUnfold 
    { 
        get
        {
            if(ladderStatic.isMaterialized()) return false;

            return ladderActive.isMaterialized();
        }
    }

    protected override void  build()
    {
        base.build();

        // Both ladder objects are switched on here and in validateBuild; which ladder shows is
        // then driven by materialize and dematerialize.
        ladderActive?.gameObject.SetActive(true);
        ladderStatic?.gameObject.SetActive(true);
    }
    protected override void setupDelayed()
    {
        base.setupDelayed();
    }
    protected override void validateBuild(bool force = false)
    {
        base.validateBuild(force);

        ladderActive?.gameObject.SetActive(true);
        ladderStatic?.gameObject.SetActive(true);
    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if(Save.IsOpen)
        {
            setOpened();
        }
        else
        {
            closeHatch();
        }
    }

    private void closeHatch()
    {
        ladderActive.dematerialize();
        ladderStatic.materialize();

        Save.Set(false);
    }

    public void openHatch()
    {
        // Triggers a kick on the currently selected tiny and plays the child emitter whose name
        // contains open_hatch_ladder.
        TinySelector.instance.getCurrentTiny().Appearance.SetTrigger("override_kick");
        Wrapper.playSpecificEmitter(getLocalEmitterContains("open_hatch_ladder"), "");
        setOpened();
    }
    private void setOpened()
    {
        switch (mode)
        {
            case HatchLadderMode.popOn:
            case HatchLadderMode.grow:
                ladderActive.materialize();
                ladderStatic.dematerialize();
                break;

            case HatchLadderMode.slideDown:

                // Slide-down leaves both ladders' materialize state as it is. It only sets a
                // target: the first ground hit straight below the active ladder, using the ground
                // layer mask from groundDetection.
                RaycastHit2D hit = Physics2D.Raycast(ladderActive.transform.position, Vector2.down, Mathf.Infinity, groundDetection.l_whatIsGround);
                if (hit.collider != null)
                {
                    destination = hit.point;
                    Debug.Log(getStamp() + " found ground ! " + destination.ToString(), this);
                }
                else
                {
                    // A zero destination is the idle marker that oisterUpdate checks.
                    destination = Vector3.zero;
                    Debug.LogError(getStamp() + " no destination for ladder ??", this);
                }

                
                break;


            default:
                throw new System.NotImplementedException("not implem hatch ladder type");

        }

        // Saved as open in every supported mode, including slide-down when no ground was found.
        Save.Set(true);
    }

    protected override void oisterUpdate()
    {
        // Moves the active ladder at 30 units per second toward the destination; for example,
        // ground 6 units below is reached in 0.2 s, after which destination resets to zero and the
        // motion stops.
        if(destination.sqrMagnitude != 0)
        {
            Transform lad = ladderActive.transform;
            lad.position = Vector3.MoveTowards(lad.position, destination,Time.deltaTime * 30);
            if (lad.position == destination) destination = Vector3.zero;
        }
    }

    public override string stringify()
    {
        return base.stringify() 
            + "\nhatch.mode:" + mode.ToString()
            + stringifyFormatStatus(IsUnfold,"unfold(ed)")
            + stringifyFormatStatus(ladderStatic.isMaterialized(), "ladder.static materialized")
            + stringifyFormatStatus(ladderActive.isMaterialized(), "ladder.active materialized")
            ;
    }
}

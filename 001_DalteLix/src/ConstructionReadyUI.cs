/*
 * Shows or hides a "construction ready" notice by setting the Animator bool "visible". refreshUi
 * evaluates a Ticond_LandlordAndBuildingAvailable condition and passes its result to that bool.
 */
using DalteLix;
using UnityEngine;

public class ConstructionReadyUI : TiniesObject
{
    [SerializeField] Animator appearAnimator;
    [SerializeField] Transform notifBubble;
    [SerializeField] Vector2 defaultPos;


    #region instance
    public static ConstructionReadyUI Instance
    {
        get
        {
            // Searches the scene on every access; yields null when no such object exists.
            ConstructionReadyUI result = FindAnyObjectByType<ConstructionReadyUI>();
            if (result != null)
                return result;

            return null;
        }
    }

    #endregion


    #region Visibility / animation entry


    const string bool_visible = "visible";

    protected bool IsInVillage()
    {
        return MiomesStreamer.isVillageFocused();
    }

    void setVisibility(bool visible)
    {
        // Without an animator, the error is logged only in the editor and visibility stays
        // unchanged.
        if(appearAnimator == null)
        {
            if (Application.isEditor)
            {
                Debug.LogError("missing animator on construction ready ui ?" , this );
            }
            return;
        }

        appearAnimator.SetBool( bool_visible , visible );
    }


    protected override void onEnabled()
    {
        base.onEnabled();
    }

    #endregion


    #region conditions

    /// <summary>
    /// The condition is evaluated anew on each refreshUi call, so visibility reflects the state at
    /// that moment.
    /// </summary>
    Ticond_LandlordAndBuildingAvailable condAppear = new Ticond_LandlordAndBuildingAvailable();

    public void refreshUi(){
        setVisibility( condAppear.IsSatisfied() );
    }



    #endregion
}

/*
 * Shows a village idler while its activity is available. MakeAvailable turns on its visuals,
 * starts its particle effect and drives one animator parameter; MakeUnavailable hides the visuals
 * and stops the effect. UnFreeze reapplies the parameter when the base reports success. With
 * delayAnim set, the parameter is applied after a random wait instead of at once.
 */
using UnityEngine;
using System.Collections;
using MackySoft.SerializeReferenceExtensions;
using System;

public class VillageProgress_OisifSimple : VillageProgressOisif
{
    [Header("Common SimpleOisif")]
    [SerializeField] private GameObject oisifVisuals;
    [SerializeField] private Animator oisifAnimator;
    [SerializeField] private AnimatorControllerParameterType paramType;
    [SerializeField] private string paramName;
    [SerializeField] private ParticleSystem vfx;
    [SerializeField] private bool delayAnim;

    public Animator OisifAnimator { get { return oisifAnimator; } }

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();

        ShowOisif();
        PlayVFX(true);
        InitAnimation();
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();

        HideOisif();
        PlayVFX(false);
    }

    public override bool UnFreeze()
    {
        if(base.UnFreeze())
        {
            InitAnimation();
        }

        // Returns the village activity state, not the base unfreeze result.
        return isVillageActive;
    }

    private void ShowOisif()
    {
        oisifVisuals?.SetActive(true);
    }

    private void HideOisif()
    {
        oisifVisuals?.SetActive(false);
    }

    private void InitAnimation()
    {
        if (delayAnim)
        {
            StartCoroutine(InitAnimationWithDelay());
            return;
        }
        HandleAnim();
    }

    private IEnumerator InitAnimationWithDelay()
    {
        // The float Random.Range includes both ends, so the wait falls anywhere from 0 to 2.5 s.
        float time = UnityEngine.Random.Range(0f, 2.5f);
        yield return new WaitForSeconds(time);
        HandleAnim();
    }

    private void HandleAnim()
    {
        // An empty name drives nothing. Only Bool (set to true) and Trigger types act; others are
        // ignored.
        if (paramName == "") return;

        if (paramType == AnimatorControllerParameterType.Bool)
        {
            OisifAnimator?.SetBool(paramName, true);
        }

        if (paramType == AnimatorControllerParameterType.Trigger)
        {
            OisifAnimator?.SetTrigger(paramName);
        }
    }

    public void PlayVFX(bool play)
    {
        // Without a particle system nothing happens; true plays the effect and false stops it.
        if(vfx == null) return;

       if(play) vfx?.Play();

       else vfx?.Stop();
    }

    protected override string getStamp()
    {
        return "[VillageProgress SimpleOisif] ";
    }

    public override string stringify()
    {
        return base.stringify() + "\nparamName? " + paramName;
    }
}

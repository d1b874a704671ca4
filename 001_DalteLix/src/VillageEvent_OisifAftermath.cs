/*
 * Controls a village idler that waits asleep behind an open speech bubble until activated.
 * Activation turns off its findability, closes the bubble and wakes it. After one second, it hides
 * the bubble, shows the broom and starts sweeping.
 */
using System.Collections;
using UnityEngine;

public class VillageEvent_OisifAftermath : VillageEvent_OisifSimple
{
    #region Fields & Properties
    [Header("Common OisifAftermath")]
    [SerializeField] private SpriteRenderer broomSprite;
    [SerializeField] private GameObject bubble;
    [SerializeField] private Animator bubbleAnimator;
    public Animator BubbleAnimator => bubbleAnimator;
    #endregion

    #region Launch Event
    public override bool InitializeObject()
    {
        // Makes the object available and opens the bubble on every initialization; the return
        // value only reports isVillageActive.
        base.MakeAvailable();
        bubble.SetActive(true);
        BubbleAnimator.SetBool("open", true);

        return isVillageActive;
    }

    public override void Activation()
    {
        base.Activation();
        StartCoroutine(OnInteractedRoutine());
    }

    public IEnumerator OnInteractedRoutine()
    {
        // Findability is removed before any animation starts, so the idler cannot be found again
        // during the wake-up.
        trigger.SetFindable(false);
        BubbleAnimator.SetBool("open", false);
        OisifAnimator.SetBool("sleeping", false);
        OisifAnimator.SetTrigger("called");
        PlayVFX(false);

        // The one-second gap separates the wake-up triggers from the switch to the sweeping state
        // and broom sprite.
        yield return new WaitForSeconds(1);
        
        bubble.SetActive(false);
        broomSprite.enabled = true;
        OisifAnimator.SetBool("sweeping", true);
    }
    #endregion

    protected override string getStamp()
    {
        return "[VillageProgress AftermathOisif] ";
    }
}

/*
 * Landslide helper Oisif that opens a speech bubble when made available. Interact closes the
 * bubble, plays a called animation and, 2.5 s later, fires the death trigger with happy eyes.
 */
using UnityEngine;

public class VillageEvent_OisifLandslide : VillageEvent_OisifSimple
{
    [SerializeField] GameObject bubble = null;
    [SerializeField] Animator bubbleAnimator = null;
    public Animator BubbleAnimator => bubbleAnimator;

    public override void MakeAvailable()
    {
        base.MakeAvailable();
        bubble.SetActive(true);
        BubbleAnimator.SetBool("open", true);
    }

    public void Interact()
    {
        StartCoroutine(InteractRoutine());
    }
    /// <summary>
    /// Clears the beakering pose before the "called" trigger. Later it clears applauding and sets
    /// happy eyes before "death".
    /// </summary>
    private System.Collections.IEnumerator InteractRoutine()
    {
        BubbleAnimator.SetBool("open", false);
        OisifAnimator.SetBool("beakering", false);
        OisifAnimator.SetTrigger("called");

        yield return new WaitForSeconds(2.5f);

        OisifAnimator.SetBool("applauding", false);
        OisifAnimator.SetBool("override_eyes_happy", true);
        OisifAnimator.SetTrigger("death");
    }
}

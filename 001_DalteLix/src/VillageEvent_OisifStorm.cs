/*
 * Hidden oisif for the storm event, shown with a speech bubble. MakeAvailable opens the bubble.
 * Activation also tells the linked storm minigame to move the linked scared merlie.
 * OnInteractedRoutine plays a timed sequence: the oisif stops being findable, the bubble closes,
 * the oisif applauds, then gets happy eyes and the "death" trigger.
 */
using UnityEngine;

public class VillageEvent_OisifStorm : VillageEvent_OisifSimple
{
    [SerializeField] private GameObject bubble;
    [SerializeField] private Animator bubbleAnimator;
    [SerializeField] private MerlieToCreate associedMerlie;
    [SerializeField] private OisterMinigame_Storm associedEvent;
    [SerializeField] private GameObject tinyVisual;

    public Animator BubbleAnimator => bubbleAnimator;

    public GameObject TinyVisual { get { return tinyVisual; } set { tinyVisual = value; } }

    public override void MakeAvailable()
    {
        base.MakeAvailable();

        bubble.SetActive(true);
        BubbleAnimator.SetBool("open", true);
    }

    public override void Activation()
    {
        // The base activation runs before the merlie is sent off.
        base.Activation();

        associedEvent.MoveScaredMerlie(associedMerlie);
    }

    public System.Collections.IEnumerator OnInteractedRoutine()
    {
        // Findability is turned off first, so the oisif cannot be found again during the
        // animation.
        trigger.SetFindable(false);

        BubbleAnimator.SetBool("open", false);

        OisifAnimator.SetBool("hidingDown", false);
        OisifAnimator.SetBool("hidingSide", false);
        OisifAnimator.SetTrigger("called");

        yield return new WaitForSeconds(1f);

        // The bubble object is hidden one second after its close animation starts.
        bubble.SetActive(false);

        OisifAnimator.SetBool("applauding", true);

        yield return new WaitForSeconds(1.5f);

        // The "death" trigger fires 2.5 seconds after the interaction starts, following the
        // applause.
        OisifAnimator.SetBool("applauding", false);
        OisifAnimator.SetBool("override_eyes_happy", true);
        OisifAnimator.SetTrigger("death");
    }

    protected override string getStamp()
    {
        return "[VillageProgress OisifStorm] ";
    }
}

/*
 * A leaf platform that bends under tinies and folds once enough of them stand on it.
 * deactivationDelay after the fold starts, its collider turns off; reactivationDelay after that,
 * it turns back on. Weight changes drive the animator's bend flag and fold trigger, while
 * oisterUpdate runs both timers.
 */
using UnityEngine;

public class OisterLeaf : OisterBase
{
    [Tooltip("Nombre de tinies qui fait plier la feuille")]
    public int tinyCountToDeactivate = 1;

    [Tooltip("Délai de respawn de la feuille")]
    public float reactivationDelay = 1f;

    [Tooltip("Délai avant que la feuille se plie")]

    public float deactivationDelay;

    private float timeSinceDeactivationAsked;

    private bool platformDeactivating = false;
    private float timeSinceLastDeactivation = 0f;
    private bool platformActive = false;
    public Animator animator;
    private Collider2D coll;
    protected override void setupInternal()
    {
        base.setupInternal();

        platformActive = true;
        coll = GetComponentInChildren<Collider2D>();
    }

    /// <summary>
    /// Zero weight unbends, any weight bends, and reaching tinyCountToDeactivate starts one fold.
    /// For example, with a threshold of 2, weight 1 only bends and weight 2 folds; further changes
    /// cannot restart the fold until the collider is disabled.
    /// </summary>
    private void OnSupportedWeightChanged(int newSupportedWeight)
    {
        if (newSupportedWeight == 0)
        {
            animator.SetBool("bended", false);
        }
        if (newSupportedWeight > 0)
        {
            animator.SetBool("bended", true);
        }
        if (newSupportedWeight >= tinyCountToDeactivate && !platformDeactivating)
        {
            animator.SetTrigger("fold");
            platformDeactivating = true;
            timeSinceDeactivationAsked = 0;
        }
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if (platformDeactivating)
        {

            timeSinceDeactivationAsked += Time.deltaTime;
            if (timeSinceDeactivationAsked >= deactivationDelay)
            {
                SetPlatformActive(false);
                platformDeactivating = false;
            }
        }

        // The folded timer was reset by SetPlatformActive(false). With reactivationDelay 1, the
        // collider returns about one second after it was disabled.
        if (!platformActive)
        {
            timeSinceLastDeactivation += Time.deltaTime;
            if (timeSinceLastDeactivation >= reactivationDelay)
            {
                SetPlatformActive(true);
            }
        }
    }

    /// <summary>
    /// Toggles the first child Collider2D found at setup.
    /// </summary>
    private void SetPlatformActive(bool active)
    {
        platformActive = active;
        coll.enabled = active;

        if (!active)
        {
            timeSinceLastDeactivation = 0;
        }
    }

    public override string stringify()
    {
        return base.stringify() + "\n count?" + tinyCountToDeactivate.ToString();
    }
}

/*
 * Follows the live tiny behind a portrait. Once the tiny is found, each opted-in update tints the
 * scarf images and fires onDeath or onResurrection when the tiny's dead state changes.
 */
using System.Collections;
using DalteLix.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TinyPortraitReactor : TiniesObjectUpdateOptIn
{
    [SerializeField]
    private SignatureTiny signature;
    [SerializeField]
    private Image[] scarfSprites;
    [SerializeField]
    private UnityEvent onDeath = new UnityEvent();
    [SerializeField]
    private UnityEvent onResurrection = new UnityEvent();

    private BrainCritterTiny tiny;
    bool dead;

    public void SetSignature(SignatureTiny signature)
    {
        this.signature = signature;
    }


    protected override void setupInternal()
    {
        base.setupInternal();
        // The signature must be set, through SetSignature or the inspector, before setup runs,
        // because the lookup uses it.
        StartCoroutine(FetchTiny(signature));
    }

    IEnumerator FetchTiny(SignatureTiny signature)
    {
        // Retries the lookup once per frame until the tiny exists, and opts in to updates only
        // after that.
        while (tiny == null)
        {
            tiny = SignatureTiny.browse(signature.IdentitySub);
            yield return null;
        }
        dead = !BrainUtility.IsDead(tiny);
        optin_update(1u);
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        UpdateColor();
        TriggerEvents();
    }
    private void UpdateColor()
    {

        foreach (Image img in scarfSprites)
        {
            // Falls back to white when the tiny has no KappaCircusProxy capacity.
            img.color = tiny.GetConcreteCapacityOfType<KappaCircusProxy>()?.GetColor() ?? Color.white;
        }
    }

    private void TriggerEvents()
    {
        // Each event fires only on a change against the stored flag, and the flag is then updated
        // so the same change fires once.
        if (dead && !BrainUtility.IsDead(tiny))
        {
            dead = false;
            onResurrection.Invoke();
        }
        else if (!dead && BrainUtility.IsDead(tiny))
        {
            dead = true;
            onDeath.Invoke();
        }
    }
}

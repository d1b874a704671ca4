/*
 * Shows one unit per maximum token plus an optional partial unit, and animates them whenever the
 * token count changes. It subscribes to ResurrectionTokens on setup and unsubscribes on destroy.
 * Each update shows the panel, refills every unit, consumes the spent ones, waits, and can hide
 * the panel afterward.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using UnityEngine;


public class ResurrectionUI : TiniesObject
{
    [SerializeField] ResurrectionTokens resurrectionTokens;
    [SerializeField] [SerializeReference] [SubclassSelector] UniversalAnimator appearance;
    
    // ---- [UNITS]

    /// <summary>
    /// Hide the display once the visual update is done.
    /// </summary>
    public bool hideAfterUpdateVisual = true;

    [SerializeField] VisualResurrectionUnit prefab;

    [SerializeField] bool showPartialUnit;
    [SerializeField] [VisibleWhenBool("showPartialUnit", true)] 
    VisualResurrectionPartialUnit partialPrefab;

    VisualResurrectionUnit[] units;
    VisualResurrectionPartialUnit partialUnit;

    // ------------------------------------------------------------------
    // ------------------------------------------------------------------

    protected override void setupInternal()
    {
        base.setupInternal();

        // Subscribing before the first manual update means every later change to the tokens
        // redraws the panel.
        resurrectionTokens.tokensUpdated += OnTokensUpdated;
        SetupUI();

        // Runs the first update for the current count, so the panel animates on setup if revive is
        // unlocked.
        OnTokensUpdated(resurrectionTokens.tokens);
    }

    public void Refresh()
    {
        // If showPartialUnit is off, partialUnit is null and is skipped; maxTokens must be
        // recalculated first for the new unit count to differ.
        Array.ForEach(units, token => Destroy(token.gameObject));
        if (partialUnit != null)
            Destroy(partialUnit.gameObject);
        SetupUI();
    }

    void SetupUI()
    { 
        // Unit count comes from maxTokens at the time of the call; tokens spent later do not
        // remove units.
        units = new VisualResurrectionUnit[resurrectionTokens.maxTokens];
        for (int i = 0; i < resurrectionTokens.maxTokens; i++)
        {
            VisualResurrectionUnit unit = Instantiate(prefab);
            ConfigureUnit(unit.transform);
            units[i] = unit;
        }

        if( showPartialUnit )
        {
            partialUnit = Instantiate(partialPrefab);
            ConfigureUnit(partialUnit.transform);
            // The partial unit shows the leftover quarter, such as 2 and 0.5 for 10 recipes.
            partialUnit.SetPartCount(resurrectionTokens.tokenQuarter, resurrectionTokens.NormalizedQuarter);
        }
    }

    void ConfigureUnit(Transform unit)
    {
        unit.gameObject.SetActive(true);
        unit.SetParent(transform, false);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        // Unsubscribing stops the tokens object from calling into this destroyed panel.
        resurrectionTokens.tokensUpdated -= OnTokensUpdated;
    }

    void OnTokensUpdated(int tokens)
    {
        // While the revive feature is locked, token changes are logged and no visual update runs.
        if( !ResurrectUnlocked() ) {
            Debug.LogWarning("feature revive is LOCKED, won't animate");
            return;
        }
        UpdateVisual(tokens).Forget();
    }

    bool ResurrectUnlocked()
    {
        return GlobalGameplayFeatures
            .Instance
            .featsExplo
            .isUnlock(GameplayFeatureExplo.revive);
    }

    async UniTaskVoid UpdateVisual(int tokens)
    {
        await Show();

        Array.ForEach(units, unit => unit.Fill().Forget());
        // Fill is started on all units without waiting, then the first (units.Length - tokens)
        // units are consumed and awaited. With 3 units and 1 token, two units empty; a count above
        // the unit count consumes none.
        await UniTask.WhenAll(units.Take(units.Length - tokens).Select(unit => unit.Consume(destroyCancellationToken)));
        // The pause and the consume calls stop when the object is destroyed.
        await UniTask.Delay(1500, cancellationToken: this.destroyCancellationToken);

        // Hiding is started without waiting, so the update ends while the rewind plays.
        if(hideAfterUpdateVisual) 
        {
            Hide().Forget();
        }
    }

    public UniTask Show() => Show(destroyCancellationToken);

    UniTask Show(System.Threading.CancellationToken token)
        => appearance.PlayAsync(token);

    public UniTask Hide() => Hide(destroyCancellationToken);

    UniTask Hide(System.Threading.CancellationToken token)
        => appearance.RewindAsync(token);
}

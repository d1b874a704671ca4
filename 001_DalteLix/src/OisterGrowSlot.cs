/*
 * Runs a farming slot where the player waters a growing plant and harvests it when ready.
 * Available inputs follow the farmable's state: harvest when grown and harvestable, water while
 * not grown, and water disabled once watered. Starting either action holds the selection and hides
 * the slot from finding, then plays a QTE if one is active or, failing that, a fixed two-second
 * animation that always succeeds. Success and failure handlers unsubscribe from the QTE, reset
 * animations, raise OnWaterSuccess or OnHarvestSuccess with the slot index, and release the
 * selection after a delay. Placing a building advances the plant one cycle and clears the watered
 * flag.
 */
using DalteLix.Animotion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class OisterGrowSlot : OisterTouchable, ISelectableAbsorb
{

    /// <summary>
    /// Animator bool used for both the watering and harvesting animations.
    /// </summary>
    private const string bool_harvesting = "harvesting";

    /// <summary>
    /// Action names compared in StartInteraction and used to toggle the matching inputs in
    /// SolveInteractableInput.
    /// </summary>
    public const string input_action_harvest = "HARVEST";
    public const string input_action_water = "WATERING";

    [SerializeField, Tooltip("La plante qui sera cultivee dans ce slot.")]
    private SignatureFarmables farmable;
    public SignatureFarmables Farmable => farmable;

    [Header("visuals")]
    public SpriteRenderer sprPlant;
    [SerializeField] private Animator animator;

    [Header("watering")]
    [SerializeField] private QTE qteWatering;
    [SerializeField, ReadOnly] private bool watered;
    /// <summary>
    /// Receives Index so listeners can tell which slot was watered.
    /// </summary>
    public Action<int> OnWaterSuccess;

    [Header("harversting")]
    [SerializeField] private QTE qteHarvest;
    public Action<int> OnHarvestSuccess;



    [SerializeField] private int index;
    public int Index => index;

    [SerializeField] ParticleSystem harvestableVFX;

    [SerializeField] LanravexSpawnerTool lanraVexpawnerTool;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.activities);
    }


    protected override void build()
    {
        base.build();
        CheckSanity();
    }


    void CheckSanity()
    {
        if (interaction == null)
        {
            Debug.LogError("[GrowSlot] Interaction input not found", this);
        }
        else
        {
            if (!interaction.HasVerb)
            {
                Debug.LogError("[GrowSlot] Interaction has no verb assigned", this);
            }
        }

        if (farmable == null)
        {
            Debug.LogError("[GrowSlot] Farmable not found", this);
        }
    }

    /// <summary>
    /// Without a landlord the slot is hidden from finding and shows no plant; with one it advances
    /// a growth cycle and can be watered again.
    /// </summary>
    public void reactBuildingPlaced(bool hasLandlord)
    {
        if (!hasLandlord)
        {
            sprPlant.sprite = null;
            SetFindable(false);
        }
        else
        {
            SetFindable(true);
            farmable.passCycle();
            watered = false;
        }

        refreshVisual();

        // Repeated after refreshVisual, which would otherwise put back the plant sprite and may
        // start the harvestable effect.
        if (!hasLandlord)
        {
            sprPlant.sprite = null;
            harvestableVFX.Stop();
        }
    }

    protected override InteractableInput SolveInteractableInput()
    {
        base.SolveInteractableInput();

        if (interaction != null)
        {
            // Example: a plant not grown and already watered shows the water input but disabled; a
            // grown, harvestable plant shows only harvest.
            interaction.setInputAvailable(input_action_harvest, farmable.IsGrown && farmable.CanHarvest);
            interaction.setInputAvailable(input_action_water, !farmable.IsGrown);
            interaction.setInputDisable(input_action_water, !farmable.IsGrown && watered);
        }

        return interaction;
    }


    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        switch (action)
        {
            case input_action_harvest:
                // Availability is checked again here, so a harvest request on a plant that cannot
                // be harvested does nothing.
                if (farmable.CanHarvest)
                {
                    StartHarvest();
                }
                break;

            case input_action_water:
                // A second watering request in the same cycle is ignored.
                if (!watered)
                {
                    StartWatering();
                }
                break;
        }
    }


    /// <summary>
    /// Pauses and rewinds every QTE clip controller before a new QTE is launched.
    /// </summary>
    void ResetQTEAnims()
    {
        foreach (var anim in qteClips)
        {
            anim.Pause();
            anim.Reset();
        }
    }

    public void StartWatering()
    {
        // Selection is held and the slot made unfindable until ReleasePlayerInputDelayed runs
        // after success or failure.
        TinySelector.instance.queueSelection(this, true);
        SetFindable(false);

        if (qteWatering != null && qteWatering.gameObject.activeInHierarchy)
        {
            ResetQTEAnims();

            qteWatering.Launch();
            // Handlers are removed again in OnWateringDone, so repeated waterings do not stack
            // subscriptions.
            qteWatering.success += OnWateringSuccess;
            qteWatering.failure += OnWateringFail;
            
            lanraVexpawnerTool.AnimatePlayerMerlieTrigger("water");
        }
        else
        {
            // Without an active QTE, watering always succeeds after two seconds.
            StartCoroutine(execWatering());
        }

    }

    IEnumerator execWatering()
    {
        animator.SetBool(bool_harvesting, true);
        lanraVexpawnerTool.AnimatePlayerMerlieTrigger("water");
        yield return new WaitForSeconds(2f);
        OnWateringSuccess();
    }

    void OnWateringSuccess()
    {
        OnWateringDone();

        OnWaterSuccess?.Invoke(Index);
        // Marking watered before the next input refresh keeps the water input disabled for the
        // rest of this cycle.
        watered = true;
        // Also advances the cycle count kept in the encyclopedia save for this farmable.
        SaveViewEncyclopedia.getFarmableBlob(farmable).cycle++;
        // Success releases the player after 1.5 seconds, failure after 0.5.
        StartCoroutine(ReleasePlayerInputDelayed(1.5f));
    }

    void OnWateringFail()
    {
        OnWateringDone();
        StartCoroutine(ReleasePlayerInputDelayed(.5f));
    }

    /// <summary>
    /// Shared cleanup for both outcomes; the null check covers the path where no QTE was used.
    /// </summary>
    void OnWateringDone()
    {
        if (qteWatering != null)
        {
            qteWatering.success -= OnWateringSuccess;
            qteWatering.failure -= OnWateringFail;
        }
        animator.SetBool(bool_harvesting, false);

        lanraVexpawnerTool.AnimatePlayerMerlieBool("water", false);
    }


    void StartHarvest()
    {
        TinySelector.instance.queueSelection(this, true);
        SetFindable(false);

        if (qteHarvest != null && qteHarvest.gameObject.activeInHierarchy)
        {
            ResetQTEAnims();

            qteHarvest.Launch();
            // Unlike watering, the harvest QTE path also starts the slot's harvesting animation.
            animator.SetBool(bool_harvesting, true);
            qteHarvest.success += OnHarvestingSuccess;
            qteHarvest.failure += OnHarvestingFail;

            lanraVexpawnerTool.AnimatePlayerMerlieBool("shaking", true);
        }
        else
        {
            StartCoroutine(execHarvesting());
        }

    }

    /// <summary>
    /// Without an active QTE, harvesting always succeeds after two seconds.
    /// </summary>
    IEnumerator execHarvesting()
    {
        animator.SetBool(bool_harvesting, true);

        lanraVexpawnerTool.AnimatePlayerMerlieBool("shaking", true);
        yield return new WaitForSeconds(2f);
        OnHarvestingSuccess();
    }

    void OnHarvestingSuccess()
    {
        animator.SetBool(bool_harvesting, false);

        if (qteHarvest != null)
        {
            qteHarvest.success -= OnHarvestingSuccess;
            qteHarvest.failure -= OnHarvestingFail;
        }
       
        OnHarvestSuccess?.Invoke(Index);

        lanraVexpawnerTool.AnimatePlayerMerlieBool("shaking", false);
        StartCoroutine(ReleasePlayerInputDelayed(1.5f));
        // Only the first harvest of a farmable adds it to the encyclopedia and shows the discovery
        // feedback.
        if (!Encyclopedia.Instance.Contains(farmable))
        {
            Encyclopedia.Instance.AddItem(farmable);
            CommonUiMgr.instance.discoveryFeedback.callIngredient(farmable);
            Debug.Log("farmable INJECTED : " + farmable);
        }
        // Updates the sprite, the harvestable effect and the available inputs to match the
        // farmable after harvest.
        refreshVisual();
    }

    void OnHarvestingFail()
    {
        animator.SetBool(bool_harvesting, false);

        // This handler is only subscribed on the QTE path, so the QTE exists here.
        qteHarvest.success -= OnHarvestingSuccess;
        qteHarvest.failure -= OnHarvestingFail;

        lanraVexpawnerTool.AnimatePlayerMerlieBool("shaking", false);
        StartCoroutine(ReleasePlayerInputDelayed(.5f));
    }

    /// <summary>
    /// Restores selection and findability that StartWatering or StartHarvest took away.
    /// </summary>
    IEnumerator ReleasePlayerInputDelayed(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        TinySelector.instance.unqueueSelection(this);
        SetFindable(true);
    }

    void refreshVisual()
    {
        animator.gameObject.SetActive(true);
        animator.SetBool(bool_harvesting, false);
        harvestableVFX.Stop();

        // A harvested plant shows its final sprite; otherwise the sprite follows the growth cycle
        // and the effect plays only when it can be harvested.
        if (farmable.Harvested)
        {
            sprPlant.sprite = farmable.finalState;
        }
        else
        {
            sprPlant.sprite = farmable.GetSpriteByCycle();

            if (farmable.CanHarvest)
            {
                harvestableVFX.Play();
            }
        }

        SolveInteractableInput();
    }

    [SerializeField] ClipAnimotionController[] qteClips;

    /// <summary>
    /// Adds farmable status lines to the base debug text; the state lines appear only when a
    /// farmable is set.
    /// </summary>
    public override string stringify()
    {
        var result = base.stringify();

        result += "\nFARMABLES";
        result += stringifyFormatStatus(farmable != null, "signature", null);

        if (farmable != null)
        {
            result += stringifyFormatStatus(farmable.IsGrown, "is.grown", null);
            result += stringifyFormatStatus(farmable.CanHarvest, "is.harvest-able", null);
            result += stringifyFormatStatus(watered, "is.watered", null);
        }

        return result;
    }

    public bool isAbsorb()
    {
        return true;
    }

    public void onSelected()
    {
       
    }

    public void onUnselected()
    {
       
    }

     public bool IsSelectable(){
        return true;
    }



}

/*
 * Exposes watering and pruning actions for a placed flower. SolveInteractableInput uses the
 * flower's state to refresh which of the two prompts are offered and whether watering is greyed
 * out. StartInteraction re-checks that state, blocks input until the matching brain animation
 * ends, and then applies the change to the flower.
 */
using UnityEngine;

public class OisterFlowerInteractor : OisterBuildableMember
{
    public const string anim_trig_water="water";
    public const string anim_trig_prune="prunePlant";
    public const string input_action_watering="WATERING";
    public const string input_action_pruning="PRUNING";

    protected override bool isVerbose() => base.isVerbose() || Flower.IsLocalVerbose;

    /// <summary>
    /// Null when the buildable is not an OisterFlower; SolveInteractableInput and stringify test
    /// for that.
    /// </summary>
    private OisterFlower Flower => buildable as OisterFlower;

    protected override void build()
    {
        base.build();
    }

    protected override InteractableInput SolveInteractableInput()
    {
        base.SolveInteractableInput();
        // Before placement the input is returned as is, without per-action flags.
        if(!IsPlaced)
            return interaction;
            
        if(Flower!=null)
        {
            // Watering is offered until the flower is fully grown, but is marked disabled whenever
            // the flower cannot take water right now.
            interaction.setInputAvailable(input_action_watering, !Flower.IsFullyGrown);
            interaction.setInputAvailable(input_action_pruning, Flower.NeedPruning);
            interaction.setInputDisable(input_action_watering, !Flower.CanBeWatered);
        }
        return interaction;
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        if(actionUid==input_action_watering)
        {
            if(Flower.CanBeWatered)
            {
                // Input stays locked by this object until the animation callback unlocks it, and
                // only then is the flower marked watered.
                noInput.noInputLocker = this;   
                brain.LockUntilAnimationIsOver(anim_trig_water, "TINY_Water", 1, ()=>
                {
                    noInput.unlock();//to flag: animation is over
                    Flower.setWatered();
                });
            }
        }
        else if(actionUid==input_action_pruning)
        {
            if(Flower.NeedPruning)
            {
                noInput.noInputLocker = this;
                brain.LockUntilAnimationIsOver(anim_trig_prune, "TINY_PrunePlant", 1, ()=>
                {
                    noInput.unlock();
                    Flower.setPruned();
                });
            }
        }
    }

    public override string stringify()
    {
        string bstring = base.stringify();
        if(Flower==null)
        {
            bstring+= "flower: -none-";
        }
        else
        {
            if(Application.isPlaying && IsReadyDelayed)
            {
                bstring+= stringifyFormatStatus(Flower.CanBeWatered, "can.water");
                bstring+= stringifyFormatStatus(Flower.NeedPruning, "need.prune");
            }
        }
        return bstring;
    }

}

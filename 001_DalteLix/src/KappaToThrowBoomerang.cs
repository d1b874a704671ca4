/*
 * Throws the brain's pickaxe as a boomerang. Throw materializes the pickaxe's own brain if needed
 * and places it at the thrower's visual centre. It then fills its MastaThrownedAI state with the
 * direction and with speed, duration, curve and return values from the DataJobMiner balancing
 * data, switches the pickaxe controller to that state and marks the pickaxe unavailable. GrabBack
 * returns the pickaxe and marks it available again. The proxy's availability flag gates both
 * paths.
 */
using DalteLix.PubSub;
using UnityEngine;
using UnityEngine.Serialization;

public class KappaToThrowBoomerang : KappaToThrow
{
    private KappaVisualInfo visualInfo;
    private KappaPickaxeProxy pickaxe;

    private DataJobMiner parameters;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        pickaxe = brain.GetConcreteCapacityOfType<KappaPickaxeProxy>();

        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobMiner>();
    }

    public override bool CanThrow()
    {
        return pickaxe.IsAvailable();
    }

    public override void Throw(Vector2 direction)
    {
        if (!pickaxe.IsAvailable())
        {
            Debug.LogWarning("pickaxe is not available to throw");
            return;
        }

        var pickaxeBrain = pickaxe.GetBrain();

        if (!pickaxeBrain.isMaterialized())
        {
            pickaxeBrain.materialize();
        }

        var pickaxeController = pickaxeBrain.GetConcreteCapacityOfType<KappaController>();

        // The position is set before the thrown state is entered, so the flight starts from the
        // thrower's visual centre.
        pickaxeBrain.position = brain.position + visualInfo.center;

        var thrownState = pickaxeController.GetStateOfType<MastaThrownedAI>();

        thrownState.thrower = brain;
        // Normalized, so the input length does not change the speed, which comes only from
        // throwStartSpeed and the curve.
        thrownState.direction = direction.normalized;
        thrownState.startSpeed = parameters.throwStartSpeed;
        thrownState.duration = parameters.throwDuration;
        thrownState.speedCurve = parameters.throwSpeedCurve;
        thrownState.returnSpeed = parameters.throwReturnSpeed;

        // The fields are filled before the switch, so the state starts with this throw's values.
        pickaxeController.SetState(thrownState);

        FmodWrapper.Wrapper.playGlobalEmitter("throw_boomerang");

        pickaxe.MarkAsUnavailable();
    }

    public void GrabBack()
    {
        if (pickaxe.IsAvailable())
            return;

        pickaxe.ReturnPickaxe();
        pickaxe.MarkAsAvailable();
    }

    public override string stringify()
    {
        var prefix = base.stringify();
        
        // stringify reports a missing proxy instead of dereferencing it.
        if (pickaxe == null)
        {
            prefix += "\nmissing: <KappaPickaxeProxy>";
        }
        else
        {
            prefix += stringifyFormatStatus(pickaxe.IsAvailable(), "pickaxe available");
        }

        return prefix;
    }
}

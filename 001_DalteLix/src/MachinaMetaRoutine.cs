/// <summary>
/// Routines a KappaController runs beside its current state: the controller disposes the old
/// routine, sets itself on the new one and starts it, then calls UpdateRoutine before the state
/// each frame. They save and restore states in slot 1.
/// </summary>
public abstract class MachinaMetaRoutine : KappaControllerObject {
    private KappaController controller;
    
    public override void SetController(KappaController controller) {
        base.SetController(controller);
        this.controller = controller;
    }

    /// <summary>
    /// Clearing the controller's routine disposes this one.
    /// </summary>
    protected void DeactivateItself() {
        controller.SetMetaRoutine(null);
    }

    protected sealed override int GetSlot() {
        return 1;
    }


    public virtual void OnStart() {
    }

    public virtual void Dispose() {
    }

    public virtual void UpdateRoutine(float dt) {
    }
}

/// <summary>
/// Runs several routines as one, forwarding controller setup, start, dispose and updates to each in
/// array order.
/// </summary>
public class MachinaMetaRoutineComposite : MachinaMetaRoutine {
    private MachinaMetaRoutine[] subRoutines;

    public MachinaMetaRoutineComposite(params MachinaMetaRoutine[] subRoutines) {
        this.subRoutines = subRoutines;
    }

    public override void SetController(KappaController controller) {
        base.SetController(controller);
        foreach (MachinaMetaRoutine subRoutine in subRoutines) {
            subRoutine.SetController(controller);
        }
    }

    public override void OnStart() {
        base.OnStart();
        foreach (MachinaMetaRoutine subRoutine in subRoutines) {
            subRoutine.OnStart();
        }
    }

    public override void Dispose() {
        base.Dispose();
        foreach (MachinaMetaRoutine subRoutine in subRoutines) {
            subRoutine.Dispose();
        }
    }

    public override void UpdateRoutine(float dt) {
        base.UpdateRoutine(dt);
        foreach (MachinaMetaRoutine subRoutine in subRoutines) {
            subRoutine.UpdateRoutine(dt);
        }
    }
}

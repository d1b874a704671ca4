/// <summary>
/// Idle state: creates the mover once, resets and stops it, then only lets it switch capacities
/// each fixed step.
/// </summary>
public class MastaDummyAI : MachinaState {

    private HorizontalMover mover;

    public override void OnEnter() {
        base.OnEnter();
        if (this.mover == null) this.mover = new HorizontalMover(this.brain);
        this.mover.Init();
        this.mover.Stop();
    }

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);
        this.mover.FixedUpdate(fdt);
    }
}

/// <summary>
/// Holds the brain still: on entry it resets and stops the horizontal mover, then keeps ticking the
/// mover every fixed step.
/// </summary>
public class MastaLocked : MachinaState {

    HorizontalMover mover;

    public override void OnEnter() {
        base.OnEnter();

        if (mover == null) { mover = new HorizontalMover(brain); };

        mover.Init();
        mover.Stop();
    }

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        mover.FixedUpdate(fdt);
    }

}

/// <summary>
/// Déplace Masta aux coordonnées du target
/// </summary>
public class MastaGoToAI : MastaAbstractGoToAI {

    protected override void OnDestinationReached() {
        base.OnDestinationReached();
        // Returns to default input rather than the saved state.
        this.SetControllerState<MastaDefaultInput>();
    }
}

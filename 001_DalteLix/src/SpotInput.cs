/// <summary>
/// On entering, fetches the spot, stop-hook and look-at actions; this class overrides no input
/// handlers.
/// </summary>
public class SpotInput : MachinaState {

    KappaToSpot kappaToSpot;
    KappaToStopHook kappaToSpotHook;
    KappaToLookAt kappaToLookAt;
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitAction(ref kappaToSpot, true);
        InitAction(ref kappaToSpotHook, true);
        InitAction(ref kappaToLookAt, true);
    }
}

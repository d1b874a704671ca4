/*
 * Builds a TicoutOrderToGoInCameraViewport, copying the bool that says whether to wait for the
 * camera to stop moving.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToGoInCameraViewport : FsmStateTicoutOrderAction
{
    public FsmBool waitForCameraToBecomeImmobile;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToGoInCameraViewport()
        {
            waitForCameraToBecomeImmobile = waitForCameraToBecomeImmobile.Value,
        };
    }
}

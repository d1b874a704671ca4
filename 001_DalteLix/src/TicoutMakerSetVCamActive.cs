/*
 * Builds a ticout that switches a Cinemachine virtual camera on or off; an object that is not a
 * virtual camera becomes null through the cast.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using Cinemachine;

public class TicoutMakerSetVCamActive : FsmStateTicoutAction
{
    [RequiredField]
    [ObjectType(typeof(CinemachineVirtualCamera))]
    public FsmObject vcam;
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetVCamActive
        {
            vcam = vcam.Value as CinemachineVirtualCamera,
            value = value.Value
        };
    }
}

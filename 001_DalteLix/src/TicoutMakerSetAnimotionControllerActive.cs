using HutongGames.PlayMaker;
using DalteLix.Animotion;
using DalteLix.Tico;

public class TicoutMakerSetAnimotionControllerActive : FsmStateTicoutAction
{
    [RequiredField]
    [CheckForComponent(typeof(AnimotionController))]
    public FsmObject controller;
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        // The field is checked for an AnimotionController component, but is cast as an object.
        return new TicoutSetAnimotionControllerActive()
        {
            controller = controller.Value as AnimotionController,
            value = value.Value
        };
    }
}

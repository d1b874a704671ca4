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
        // The field is checked for an AnimotionController component, which is read from the assigned game object.
        var controllerObject = controller.Value as UnityEngine.GameObject;
        return new TicoutSetAnimotionControllerActive()
        {
            controller = controllerObject != null ? controllerObject.GetComponent<AnimotionController>() : controller.Value as AnimotionController,
            value = value.Value
        };
    }
}

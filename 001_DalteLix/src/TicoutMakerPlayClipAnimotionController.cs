/*
 * Builds a TicoutPlayClipAnimotionController from a required FSM object; the as cast gives null
 * when the object is not a ClipAnimotionController.
 */
using HutongGames.PlayMaker;
using DalteLix.Animotion;
using DalteLix.Tico;

public class TicoutMakerPlayClipAnimotionController : FsmStateTicoutAction
{
    [RequiredField]
    [ObjectType(typeof(ClipAnimotionController))]
    public FsmObject controller;

    protected override Ticout CreateTicout()
    {
        return new TicoutPlayClipAnimotionController()
        {
            controller = controller.Value as ClipAnimotionController
        };
    }
}

/*
 * Builds a TicoutRewindClipAnimotionController from a required FSM object; the as cast gives null
 * when the object is not a ClipAnimotionController.
 */
using HutongGames.PlayMaker;
using DalteLix.Animotion;
using DalteLix.Tico;

public class TicoutMakerRewindClipAnimotionController : FsmStateTicoutAction
{
    [RequiredField]
    [ObjectType(typeof(ClipAnimotionController))]
    public FsmObject controller;

    protected override Ticout CreateTicout()
    {
        return new TicoutRewindClipAnimotionController()
        {
            controller = controller.Value as ClipAnimotionController
        };
    }
}

/*
 * Enables or disables the assigned controller through Enable(value), then completes immediately;
 * value defaults to false.
 */
using DalteLix.Animotion;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetAnimotionControllerActive : Ticout {
    public AnimotionController controller;
    public bool value = false;

    public override void Execute(System.Action onDone) {
        controller.Enable(value);
        onDone?.Invoke();
    }
}

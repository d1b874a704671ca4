/*
 * Enables or disables the Cinemachine virtual camera component by setting enabled to value, then
 * completes immediately.
 */
using Cinemachine;
using DalteLix.Singleton;
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetVCamActive : Ticout 
{
    public CinemachineVirtualCamera vcam;
    public bool value = false;

    public override void Execute(System.Action onDone) 
    {
        vcam.enabled = value;

        onDone?.Invoke();
    }
}

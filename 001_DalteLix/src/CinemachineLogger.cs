/*
 * Logs each Cinemachine camera activation: on enable it polls once per frame until a
 * CinemachineBrain exists, then subscribes Log to its activation event and unsubscribes on
 * disable.
 */
using UnityEngine;
using Cinemachine;
using Cysharp.Threading.Tasks;

public class CinemachineLogger : MonoBehaviour
{
    CinemachineBrain _brain;

    void OnEnable()
    {
        OnEnableAsync().Forget();
    }

    async UniTaskVoid OnEnableAsync()
    {
        while ((_brain = FindFirstObjectByType<CinemachineBrain>()) == null) await UniTask.Yield(destroyCancellationToken);
        _brain.m_CameraActivatedEvent.AddListener(Log);
    }

    void OnDisable()
    {
        if (_brain != null) _brain.m_CameraActivatedEvent.RemoveListener(Log);
    }

	void Log(ICinemachineCamera cam1, ICinemachineCamera cam2) {
        // Cinemachine passes the incoming camera first, so cam1 is the camera just activated, and
        // clicking the log entry pings its GameObject.
        Debug.Log($"[VCAM] *New* active virtual camera: <b>{cam1.Name}</b>", cam1.VirtualCameraGameObject);
	}
}

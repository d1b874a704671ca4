/*
 * Base for components that react when their own virtual camera becomes live or stops being live,
 * using the brain's camera-activated event. The listener is added in setupInternalEarly and
 * removed on destroy. Subclasses override OnAction and OnCut. If no CameraResourcesLocator exists
 * at setup time, no listener is added and neither hook ever fires.
 */
using Cinemachine;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public abstract class VirtualCameraEventReactor : TiniesObjectUpdateOptIn
{
    private CinemachineVirtualCamera vcam;
    /// <summary>
    /// Looked up on every access, and null while no locator instance exists.
    /// </summary>
    public CinemachineBrain CBrain
    {
        get 
        {
            if (CameraResourcesLocator.instance == null)
                return null;
            
            return CameraResourcesLocator.instance.cinemachineBrain;
        }
    }
    
    protected override void build()
    {
        base.build();

        vcam = GetComponent<CinemachineVirtualCamera>();
    }

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();
        
        CBrain?.m_CameraActivatedEvent.AddListener(OnCameraActivated);
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        CBrain?.m_CameraActivatedEvent.RemoveListener(OnCameraActivated);
    }

    private void OnCameraActivated(ICinemachineCamera vcamIn, ICinemachineCamera vcamOut)
    {
        // The incoming camera is checked first, so if one event names this camera as both incoming
        // and outgoing, only OnAction runs.
        if (vcam == vcamIn)
        {
            OnAction();
            return;
        }
        
        if (vcam == vcamOut)
        {
            OnCut();
            return;
        }
    }

    protected virtual void OnAction() { }

    protected virtual void OnCut() { }
}

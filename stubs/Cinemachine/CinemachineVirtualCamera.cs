// Stand-in for Cinemachine 2's virtual cameras (CinemachineVirtualCameraBase, CinemachineVirtualCamera) and their pipeline components (CinemachineComponentBase, CinemachineTransposer): priority, targets, lens and a plain camera pipeline that calls the extensions' hooks.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        internal int m_ActivationStamp;

        public string Name => name;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;

        public abstract CameraState State { get; }

        public abstract Transform LookAt { get; set; }

        public abstract Transform Follow { get; set; }

        public bool PreviousStateIsValid { get; set; }

        public abstract void InternalUpdateCameraState(Vector3 worldUp, float deltaTime);

        public virtual void OnTransitionFromCamera(ICinemachineCamera fromCam, Vector3 worldUp, float deltaTime)
        {
            if (!gameObject.activeInHierarchy)
            {
                PreviousStateIsValid = false;
            }
        }

        protected virtual void OnEnable()
        {
            CinemachineCore.Instance.AddActiveCamera(this);
        }

        protected virtual void OnDisable()
        {
            CinemachineCore.Instance.RemoveActiveCamera(this);
        }

        protected void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState newState, float deltaTime)
        {
            foreach (CinemachineExtension extension in GetComponents<CinemachineExtension>())
            {
                if (extension.enabled)
                {
                    extension.InvokePostPipelineStageCallback(vcam, stage, ref newState, deltaTime);
                }
            }
        }

        protected bool InvokeOnTransitionInExtensions(ICinemachineCamera fromCam, Vector3 worldUp, float deltaTime)
        {
            bool forceUpdate = false;
            foreach (CinemachineExtension extension in GetComponents<CinemachineExtension>())
            {
                if (extension.enabled && extension.OnTransitionFromCamera(fromCam, worldUp, deltaTime))
                {
                    forceUpdate = true;
                }
            }
            return forceUpdate;
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;

        CameraState m_State;

        public override CameraState State => m_State;

        public override Transform LookAt
        {
            get => m_LookAt;
            set => m_LookAt = value;
        }

        public override Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            foreach (CinemachineComponentBase component in GetComponentsInChildren<CinemachineComponentBase>(true))
            {
                if (component is T found && component.VirtualCamera == this)
                {
                    return found;
                }
            }
            return null;
        }

        public override void OnTransitionFromCamera(ICinemachineCamera fromCam, Vector3 worldUp, float deltaTime)
        {
            base.OnTransitionFromCamera(fromCam, worldUp, deltaTime);
            // Only extensions are told of the transition here, and no live event fires, while
            // Cinemachine's virtual camera also offers the transition to each pipeline component,
            // can inherit position, and fires m_Transitions.m_OnCameraLive.
            if (InvokeOnTransitionInExtensions(fromCam, worldUp, deltaTime))
            {
                InternalUpdateCameraState(worldUp, deltaTime);
            }
        }

        public override void InternalUpdateCameraState(Vector3 worldUp, float deltaTime)
        {
            if (!PreviousStateIsValid)
            {
                deltaTime = -1f;
            }
            CinemachineTargetGroup group = m_Follow != null ? m_Follow.GetComponent<CinemachineTargetGroup>() : null;
            if (group != null)
            {
                group.DoUpdate();
            }
            CameraState state = new CameraState
            {
                Lens = m_Lens,
                RawPosition = transform.position,
                RawOrientation = transform.rotation
            };
            CinemachineComponentBase[] components = GetComponentsInChildren<CinemachineComponentBase>(true);
            for (CinemachineCore.Stage stage = CinemachineCore.Stage.Body; stage <= CinemachineCore.Stage.Finalize; stage++)
            {
                foreach (CinemachineComponentBase component in components)
                {
                    if (component.enabled && component.VirtualCamera == this && component.Stage == stage)
                    {
                        component.MutateCameraState(ref state, deltaTime);
                    }
                }
                InvokePostPipelineStageCallback(this, stage, ref state, deltaTime);
            }
            m_State = state;
            // Only the position is written back here, while Cinemachine's virtual camera also
            // writes the raw orientation to its transform when it has a LookAt target.
            if (m_Follow != null)
            {
                transform.position = state.RawPosition;
            }
            PreviousStateIsValid = true;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera => GetComponentInParent<CinemachineVirtualCameraBase>();

        public Transform FollowTarget
        {
            get
            {
                CinemachineVirtualCameraBase vcam = VirtualCamera;
                return vcam == null ? null : vcam.Follow;
            }
        }

        public abstract CinemachineCore.Stage Stage { get; }

        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = Vector3.back * 10f;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;

        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            Transform target = FollowTarget;
            if (target != null)
            {
                // The offset is applied in world space with no damping, while Cinemachine's
                // transposer by default uses LockToTargetWithWorldUp, turning the offset with the
                // target's heading, and damps position on each axis.
                curState.RawPosition = target.position + m_FollowOffset;
            }
        }
    }
}

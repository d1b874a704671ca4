// Stand-in for Cinemachine 2's CinemachineExtension and CinemachineConfiner: hooks that the owning virtual camera calls at each pipeline stage and on transitions; the confiner keeps the camera inside its 2D bounding shape.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineExtension : MonoBehaviour
    {
        CinemachineVirtualCameraBase m_VcamOwner;

        public CinemachineVirtualCameraBase VirtualCamera
        {
            get
            {
                if (m_VcamOwner == null)
                {
                    m_VcamOwner = GetComponent<CinemachineVirtualCameraBase>();
                }
                return m_VcamOwner;
            }
        }

        protected virtual void OnEnable()
        {
        }

        public void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
        }

        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        public virtual bool OnTransitionFromCamera(ICinemachineCamera fromCam, Vector3 worldUp, float deltaTime)
        {
            return false;
        }
    }

    public class CinemachineConfiner : CinemachineExtension
    {
        public Collider2D m_BoundingShape2D;

        protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            if (stage != CinemachineCore.Stage.Body || m_BoundingShape2D == null)
            {
                return;
            }
            Vector3 position = state.FinalPosition;
            Vector2 confined = m_BoundingShape2D.ClosestPoint(position);
            // There is no damping or screen-edge confinement here, while Cinemachine's confiner
            // applies m_Damping and, with m_ConfineScreenEdges, keeps an orthographic view's edges
            // inside the shape.
            state.PositionCorrection += new Vector3(confined.x - position.x, confined.y - position.y, 0f);
        }
    }
}

// Stand-in for Cinemachine 2's CinemachineCore, ICinemachineCamera, CameraState and LensSettings: the registry of live virtual cameras and brains, and the state a camera computes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }

        int Priority { get; set; }

        Transform LookAt { get; set; }

        Transform Follow { get; set; }

        CameraState State { get; }

        GameObject VirtualCameraGameObject { get; }
    }

    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;

        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f };

        internal static LensSettings Lerp(LensSettings a, LensSettings b, float t)
        {
            return new LensSettings
            {
                FieldOfView = Mathf.Lerp(a.FieldOfView, b.FieldOfView, t),
                OrthographicSize = Mathf.Lerp(a.OrthographicSize, b.OrthographicSize, t)
            };
        }
    }

    public struct CameraState
    {
        public LensSettings Lens;
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
        public Vector3 PositionCorrection;

        public Vector3 FinalPosition => RawPosition + PositionCorrection;

        internal static CameraState Lerp(CameraState a, CameraState b, float t)
        {
            return new CameraState
            {
                Lens = LensSettings.Lerp(a.Lens, b.Lens, t),
                RawPosition = Vector3.Lerp(a.FinalPosition, b.FinalPosition, t),
                RawOrientation = Quaternion.Slerp(a.RawOrientation, b.RawOrientation, t)
            };
        }
    }

    public sealed class CinemachineCore
    {
        public enum Stage
        {
            Body,
            Aim,
            Noise,
            Finalize
        }

        static CinemachineCore s_Instance;
        static int s_ActivationCount;

        readonly List<CinemachineVirtualCameraBase> m_ActiveCameras = new List<CinemachineVirtualCameraBase>();
        readonly List<CinemachineBrain> m_ActiveBrains = new List<CinemachineBrain>();

        static CinemachineCore()
        {
            Engine.Resetting += () => s_Instance = null;
        }

        public static CinemachineCore Instance => s_Instance ??= new CinemachineCore();

        public int VirtualCameraCount => m_ActiveCameras.Count;

        public CinemachineVirtualCameraBase GetVirtualCamera(int index)
        {
            m_ActiveCameras.Sort((a, b) => a.m_Priority != b.m_Priority ? b.m_Priority.CompareTo(a.m_Priority) : b.m_ActivationStamp.CompareTo(a.m_ActivationStamp));
            return m_ActiveCameras[index];
        }

        internal void AddActiveCamera(CinemachineVirtualCameraBase vcam)
        {
            vcam.m_ActivationStamp = ++s_ActivationCount;
            if (!m_ActiveCameras.Contains(vcam))
            {
                m_ActiveCameras.Add(vcam);
            }
        }

        internal void RemoveActiveCamera(CinemachineVirtualCameraBase vcam)
        {
            m_ActiveCameras.Remove(vcam);
        }

        internal void AddActiveBrain(CinemachineBrain brain)
        {
            m_ActiveBrains.Remove(brain);
            m_ActiveBrains.Insert(0, brain);
        }

        internal void RemoveActiveBrain(CinemachineBrain brain)
        {
            m_ActiveBrains.Remove(brain);
        }

        public CinemachineBrain FindPotentialTargetBrain(CinemachineVirtualCameraBase vcam)
        {
            if (vcam == null)
            {
                return null;
            }
            foreach (CinemachineBrain brain in m_ActiveBrains)
            {
                if (brain != null && brain.IsLive(vcam))
                {
                    return brain;
                }
            }
            // With no brain live on the camera, this returns the most recently enabled brain,
            // while Cinemachine's core returns the first brain whose output camera's culling mask
            // includes the camera's layer, or null.
            return m_ActiveBrains.Count > 0 ? m_ActiveBrains[0] : null;
        }
    }
}

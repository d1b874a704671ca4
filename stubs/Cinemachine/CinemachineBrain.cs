// Stand-in for Cinemachine 2's CinemachineBrain and its blends (CinemachineBlend, CinemachineBlendDefinition, CinemachineBlenderSettings): the live camera of highest priority drives the Unity camera, with timed blends and the camera-activated event.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Cinemachine
{
    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style
        {
            Cut,
            EaseInOut,
            EaseIn,
            EaseOut,
            HardIn,
            HardOut,
            Linear
        }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time)
        {
            m_Style = style;
            m_Time = time;
        }

        public float BlendTime => m_Style == Style.Cut ? 0f : m_Time;

        /// <summary>
        /// Each style uses a fixed polynomial here, while Cinemachine evaluates an AnimationCurve
        /// for each style and also offers a Custom style with a user-supplied curve.
        /// </summary>
        internal float Evaluate(float t)
        {
            switch (m_Style)
            {
                case Style.EaseInOut:
                    return t * t * (3f - 2f * t);
                case Style.EaseIn:
                    return t * t;
                case Style.EaseOut:
                    return 1f - (1f - t) * (1f - t);
                case Style.HardIn:
                    return t * t * t;
                case Style.HardOut:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Style.Linear:
                    return t;
                default:
                    return 1f;
            }
        }
    }

    public class CinemachineBlend
    {
        readonly CinemachineBlendDefinition definition;

        public ICinemachineCamera CamA { get; set; }
        public ICinemachineCamera CamB { get; set; }
        public float TimeInBlend { get; set; }
        public float Duration { get; set; }

        internal CinemachineBlend(ICinemachineCamera a, ICinemachineCamera b, CinemachineBlendDefinition definition)
        {
            CamA = a;
            CamB = b;
            this.definition = definition;
            Duration = definition.BlendTime;
        }

        public float BlendWeight => Duration <= 0f ? 1f : definition.Evaluate(Mathf.Clamp01(TimeInBlend / Duration));

        public bool IsComplete => CamA == null || TimeInBlend >= Duration;
    }

    public class CinemachineBlenderSettings : ScriptableObject
    {
        [Serializable]
        public struct CustomBlend
        {
            public string m_From;
            public string m_To;
            public CinemachineBlendDefinition m_Blend;
        }

        public const string kBlendFromAnyCameraLabel = "**ANY CAMERA**";

        public CustomBlend[] m_CustomBlends = null;

        public CinemachineBlendDefinition GetBlendForVirtualCameras(string fromCameraName, string toCameraName, CinemachineBlendDefinition defaultBlend)
        {
            bool gotAnyToMe = false;
            bool gotMeToAny = false;
            CinemachineBlendDefinition anyToMe = defaultBlend;
            CinemachineBlendDefinition meToAny = defaultBlend;
            if (m_CustomBlends != null)
            {
                foreach (CustomBlend blend in m_CustomBlends)
                {
                    if (blend.m_From == fromCameraName && blend.m_To == toCameraName)
                    {
                        return blend.m_Blend;
                    }
                    if (blend.m_From == kBlendFromAnyCameraLabel)
                    {
                        if (!string.IsNullOrEmpty(toCameraName) && blend.m_To == toCameraName)
                        {
                            if (!gotAnyToMe)
                            {
                                anyToMe = blend.m_Blend;
                            }
                            gotAnyToMe = true;
                        }
                        else if (blend.m_To == kBlendFromAnyCameraLabel)
                        {
                            defaultBlend = blend.m_Blend;
                        }
                    }
                    else if (blend.m_To == kBlendFromAnyCameraLabel && !string.IsNullOrEmpty(fromCameraName) && blend.m_From == fromCameraName)
                    {
                        if (!gotMeToAny)
                        {
                            meToAny = blend.m_Blend;
                        }
                        gotMeToAny = true;
                    }
                }
            }
            if (gotAnyToMe)
            {
                return anyToMe;
            }
            if (gotMeToAny)
            {
                return meToAny;
            }
            return defaultBlend;
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        [Serializable]
        public class VcamActivatedEvent : UnityEvent<ICinemachineCamera, ICinemachineCamera>
        {
        }

        public bool m_IgnoreTimeScale;
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        public CinemachineBlenderSettings m_CustomBlends;
        public VcamActivatedEvent m_CameraActivatedEvent = new VcamActivatedEvent();

        ICinemachineCamera m_ActiveCameraPreviousFrame;
        CinemachineBlend m_Blend;

        public Camera OutputCamera => GetComponent<Camera>();

        /// <summary>
        /// This is always Vector3.up here, while Cinemachine's brain uses the up vector of
        /// m_WorldUpOverride when that transform is set.
        /// </summary>
        public Vector3 DefaultWorldUp => Vector3.up;

        public ICinemachineCamera ActiveVirtualCamera
        {
            get
            {
                CinemachineCore core = CinemachineCore.Instance;
                // This takes the top-priority camera from the core with no filter, while
                // Cinemachine's brain returns its solo camera when one is set and skips cameras
                // whose layer is outside the output camera's culling mask.
                return core.VirtualCameraCount > 0 ? core.GetVirtualCamera(0) : null;
            }
        }

        public CinemachineBlend ActiveBlend => m_Blend == null || m_Blend.IsComplete ? null : m_Blend;

        public bool IsBlending => ActiveBlend != null;

        public bool IsLive(ICinemachineCamera vcam)
        {
            return vcam != null && (vcam == m_ActiveCameraPreviousFrame || (ActiveBlend != null && (ActiveBlend.CamA == vcam || ActiveBlend.CamB == vcam)));
        }

        void OnEnable()
        {
            CinemachineCore.Instance.AddActiveBrain(this);
        }

        void OnDisable()
        {
            CinemachineCore.Instance.RemoveActiveBrain(this);
        }

        void LateUpdate()
        {
            float deltaTime = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (m_Blend != null)
            {
                m_Blend.TimeInBlend += deltaTime;
                if (m_Blend.IsComplete)
                {
                    m_Blend = null;
                }
            }
            ICinemachineCamera incoming = ActiveVirtualCamera;
            ICinemachineCamera outgoing = m_ActiveCameraPreviousFrame;
            if (incoming != outgoing)
            {
                // A blend already in progress is dropped and the new one starts from the outgoing
                // camera alone, while Cinemachine's brain starts the new blend from the
                // interrupted blend's current state.
                m_Blend = null;
                if (outgoing != null && incoming != null && IsAlive(outgoing))
                {
                    CinemachineBlendDefinition definition = m_DefaultBlend;
                    if (m_CustomBlends != null)
                    {
                        definition = m_CustomBlends.GetBlendForVirtualCameras(outgoing.Name, incoming.Name, definition);
                    }
                    if (definition.BlendTime > 0f)
                    {
                        m_Blend = new CinemachineBlend(outgoing, incoming, definition);
                    }
                }
                m_ActiveCameraPreviousFrame = incoming;
                if (incoming is CinemachineVirtualCameraBase incomingVcam)
                {
                    incomingVcam.OnTransitionFromCamera(outgoing, DefaultWorldUp, deltaTime);
                    m_CameraActivatedEvent.Invoke(incoming, outgoing);
                }
            }
            if (m_Blend != null && !IsAlive(m_Blend.CamA))
            {
                m_Blend = null;
            }
            UpdateCamera(incoming, deltaTime);
            if (m_Blend != null)
            {
                UpdateCamera(m_Blend.CamA, deltaTime);
            }
            if (incoming != null)
            {
                CameraState state = m_Blend != null ? CameraState.Lerp(m_Blend.CamA.State, incoming.State, m_Blend.BlendWeight) : incoming.State;
                PushStateToUnityCamera(state);
            }
        }

        static bool IsAlive(ICinemachineCamera vcam)
        {
            return vcam is CinemachineVirtualCameraBase vcamBase && vcamBase != null;
        }

        void UpdateCamera(ICinemachineCamera vcam, float deltaTime)
        {
            if (vcam is CinemachineVirtualCameraBase vcamBase && vcamBase != null && vcamBase.enabled && vcamBase.gameObject.activeInHierarchy)
            {
                vcamBase.InternalUpdateCameraState(DefaultWorldUp, deltaTime);
            }
        }

        void PushStateToUnityCamera(CameraState state)
        {
            transform.position = state.FinalPosition;
            // This uses the raw orientation, since this state has no orientation correction, and
            // only field of view and orthographic size reach the camera, while Cinemachine pushes
            // the final orientation and also the near and far clip planes.
            transform.rotation = state.RawOrientation;
            Camera camera = OutputCamera;
            if (camera != null)
            {
                camera.fieldOfView = state.Lens.FieldOfView;
                camera.orthographicSize = state.Lens.OrthographicSize;
            }
        }
    }
}

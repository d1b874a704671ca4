// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal: Light2D, UniversalAdditionalCameraData, ColorAdjustments) and UnityEngine.Rendering's volumes: nothing is lit or post-processed; lights, volumes and their overrides keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        private VolumeProfile m_Profile;

        public VolumeProfile profile
        {
            get
            {
                if (m_Profile == null)
                    m_Profile = ScriptableObject.CreateInstance<VolumeProfile>();
                return m_Profile;
            }
            set => m_Profile = value;
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        [SerializeField] private List<VolumeComponent> m_Components = new List<VolumeComponent>();

        /// <summary>
        /// The overrides argument is ignored and a second component of the same type is added,
        /// unlike Unity, which throws when one already exists.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            T component = CreateInstance<T>();
            m_Components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in m_Components)
            {
                if (c != null && c.GetType() == typeof(T))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }

    public abstract class VolumeComponent : ScriptableObject
    {
    }

    public abstract class VolumeParameter<T>
    {
        protected T m_Value;

        protected VolumeParameter(T value)
        {
            m_Value = value;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        /// <summary>
        /// overrideState is dropped here, unlike Unity, whose parameter keeps it.
        /// </summary>
        public FloatParameter(float value, bool overrideState = false) : base(value)
        {
        }
    }

    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class ColorAdjustments : VolumeComponent
    {
        public FloatParameter postExposure = new FloatParameter(0f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public sealed class Light2D : MonoBehaviour
    {
        public enum LightType
        {
            Parametric = 0,
            Freeform = 1,
            Sprite = 2,
            Point = 3,
            Global = 4
        }

        public LightType lightType { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float pointLightInnerRadius { get; set; }
        public float pointLightOuterRadius { get; set; } = 1f;
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            UniversalAdditionalCameraData data = camera.GetComponent<UniversalAdditionalCameraData>();
            if (data == null)
                data = camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
            return data;
        }
    }
}

namespace UnityEngine.Rendering.VirtualTexturing
{
    public static class Debugging
    {
    }
}

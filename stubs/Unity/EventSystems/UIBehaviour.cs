// Stand-in for UnityEngine.EventSystems' UIBehaviour: the base of the UI components, with Unity's overridable messages.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

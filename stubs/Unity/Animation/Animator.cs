// Stand-in for UnityEngine's Animator: parameters and the state played are kept and reported back; a state's time advances each frame and a state of the controller that has an exit moves on when its time ends.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }

    // The controller asset is made in the editor: a host or test adds its states (name, length, the state its exit goes to).
    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<int, (string name, float length, string exit)> states = new Dictionary<int, (string, float, string)>();

        public void AddState(string name, float length, string exit = null)
        {
            states[Animator.StringToHash(name)] = (name, length, exit);
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
    }

    public class Animator : Behaviour
    {
        private Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private Dictionary<int, AnimatorControllerParameter> _declared = new Dictionary<int, AnimatorControllerParameter>();
        private Dictionary<int, AnimatorStateInfo> _states = new Dictionary<int, AnimatorStateInfo>();
        private int _owner;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // A clone made by Instantiate starts from a copy of the original's values rather than sharing them.
        private void own()
        {
            if (_owner == GetInstanceID())
                return;
            _parameters = new Dictionary<int, object>(_parameters);
            _declared = new Dictionary<int, AnimatorControllerParameter>(_declared);
            _states = new Dictionary<int, AnimatorStateInfo>(_states);
            _owner = GetInstanceID();
        }

        private Dictionary<int, object> parameterValues
        {
            get
            {
                own();
                return _parameters;
            }
        }

        private Dictionary<int, AnimatorStateInfo> states
        {
            get
            {
                own();
                return _states;
            }
        }

        /// <summary>
        /// The count here is one more than the highest layer played on, not the number of layers in
        /// the controller as in Unity.
        /// </summary>
        public int layerCount
        {
            get
            {
                if (runtimeAnimatorController == null)
                    return 0;
                int count = 1;
                foreach (int layer in states.Keys)
                    count = Mathf.Max(count, layer + 1);
                return count;
            }
        }

        // No controller asset: the parameters are those set so far.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                own();
                return new List<AnimatorControllerParameter>(_declared.Values).ToArray();
            }
        }

        /// <summary>
        /// Unity logs a warning and ignores a parameter its controller does not declare, but every
        /// set here stores the value and declares the parameter with the call's type. A later set
        /// by id alone keeps the earlier declaration, and an id first set without a name is
        /// declared with an empty one.
        /// </summary>
        private void set(string name, int id, object value, AnimatorControllerParameterType type)
        {
            parameterValues[id] = value;
            if (!_declared.TryGetValue(id, out AnimatorControllerParameter declared) || (name != null && declared.name != name))
                _declared[id] = new AnimatorControllerParameter { name = name ?? (declared != null ? declared.name : ""), type = type };
        }

        /// <summary>
        /// Unity hashes names with CRC-32.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public void SetBool(string name, bool value) => set(name, StringToHash(name), value, AnimatorControllerParameterType.Bool);
        public void SetBool(int id, bool value) => set(null, id, value, AnimatorControllerParameterType.Bool);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameterValues.TryGetValue(id, out object value) && value is bool b && b;
        public void SetFloat(string name, float value) => set(name, StringToHash(name), value, AnimatorControllerParameterType.Float);
        public void SetFloat(int id, float value) => set(null, id, value, AnimatorControllerParameterType.Float);
        public int GetInteger(string name) => parameterValues.TryGetValue(StringToHash(name), out object value) && value is int i ? i : 0;

        // Without a controller asset only the base layer can be known, and only once there is a controller.
        public int GetLayerIndex(string layerName) => runtimeAnimatorController != null && layerName == "Base Layer" ? 0 : -1;

        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => parameterValues.TryGetValue(id, out object value) && value is float f ? f : 0f;
        public void SetInteger(string name, int value) => set(name, StringToHash(name), value, AnimatorControllerParameterType.Int);
        public void SetInteger(int id, int value) => set(null, id, value, AnimatorControllerParameterType.Int);
        /// <summary>
        /// A trigger is stored as true and stays set, since no transition here consumes it; in
        /// Unity a transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => set(name, StringToHash(name), true, AnimatorControllerParameterType.Trigger);
        public void SetTrigger(int id) => set(null, id, true, AnimatorControllerParameterType.Trigger);

        /// <summary>
        /// A layer of -1 plays on layer 0 here, whereas Unity then plays the first state with that
        /// name in any layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
            AnimatorStateInfo info = states[Mathf.Max(layer, 0)];
            info.fullPathHash = StringToHash("Base Layer." + stateName);
            states[Mathf.Max(layer, 0)] = info;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            // Replaying the current state by either of its hashes keeps both.
            bool same = states.TryGetValue(Mathf.Max(layer, 0), out AnimatorStateInfo current)
                && (current.shortNameHash == stateNameHash || current.fullPathHash == stateNameHash);
            states[Mathf.Max(layer, 0)] = new AnimatorStateInfo
            {
                shortNameHash = same ? current.shortNameHash : stateNameHash,
                fullPathHash = same ? current.fullPathHash : stateNameHash,
                normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime,
                length = runtimeAnimatorController != null && runtimeAnimatorController.states.TryGetValue(same ? current.shortNameHash : stateNameHash, out var state) ? state.length : 1f
            };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return states.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default;
        }

        public void Update(float deltaTime)
        {
            foreach (int layer in new List<int>(states.Keys))
            {
                AnimatorStateInfo info = states[layer];
                info.normalizedTime += deltaTime * speed / info.length;
                states[layer] = info;
                if (info.normalizedTime >= 1f && runtimeAnimatorController != null && runtimeAnimatorController.states.TryGetValue(info.shortNameHash, out var state) && state.exit != null)
                    Play(state.exit, layer);
            }
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }
}

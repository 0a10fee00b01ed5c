// Stands in for Unity's Animator and its parameter/state types, and StateMachineBehaviour. No
// controller runs headless: parameters hold the values set on them (each one typed by the setter
// that made it) and read back through Get* and `parameters`; the current state is the one last
// played; no transition is ever in progress. Of the controller asset, only the states that hold
// behaviours are kept (AddStateBehaviour, as a scene builder wires them): a trigger that leads to
// such a state moves the animator there at its next update (after Update; the trigger is used
// up), running the state's OnStateEnter, and its clips being blank, leaves it at the update after,
// running OnStateExit.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>Parameter store and last played state, with no state machine behind them.</summary>
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> HashNames = new Dictionary<int, string>();
        private static uint[] _crcTable;

        private static readonly List<Animator> _moving = new List<Animator>();

        private List<AnimatorControllerParameter> _params;
        private Animator _paramsOwner;
        private int _stateHash;
        private readonly Dictionary<int, List<StateMachineBehaviour>> _stateBehaviours = new Dictionary<int, List<StateMachineBehaviour>>();
        private List<StateMachineBehaviour> _entered;

        public Animator()
        {
            speed = 1f;
        }

        public float speed { get; set; }

        public bool applyRootMotion { get; set; }

        /// <summary>Every parameter set so far, in the order first set.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> list = Params();
                AnimatorControllerParameter[] copy = new AnimatorControllerParameter[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    copy[i] = list[i].Copy();
                }
                return copy;
            }
        }

        /// <summary>CRC-32 of the name's UTF-8 bytes: the same name always gives the same hash.</summary>
        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (HashNames)
            {
                HashNames[hash] = name;
            }
            return hash;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            Set(id, AnimatorControllerParameterType.Trigger).defaultBool = true;
            if (_stateBehaviours.ContainsKey(id) && !_moving.Contains(this))
            {
                _moving.Add(this);
            }
        }

        /// <summary>Stand-in for the controller asset: the state that the trigger leads to holds
        /// behaviour.</summary>
        public void AddStateBehaviour(string trigger, StateMachineBehaviour behaviour)
        {
            int hash = StringToHash(trigger);
            if (!_stateBehaviours.ContainsKey(hash))
            {
                _stateBehaviours[hash] = new List<StateMachineBehaviour>();
            }
            _stateBehaviours[hash].Add(behaviour);
        }

        /// <summary>The animators' update: each one leaves the state it entered at its last update
        /// (OnStateExit), or enters the state that a set trigger leads to (OnStateEnter).</summary>
        internal static void UpdateStates()
        {
            foreach (Animator animator in _moving.ToArray())
            {
                if (IsNullOrDestroyed(animator) || !animator.isActiveAndEnabled)
                {
                    continue;
                }
                List<StateMachineBehaviour> entered = animator._entered;
                animator._entered = null;
                if (entered != null)
                {
                    animator.Run(entered, false);
                }
                foreach (KeyValuePair<int, List<StateMachineBehaviour>> state in animator._stateBehaviours)
                {
                    AnimatorControllerParameter trigger = animator.Find(state.Key);
                    if (animator._entered == null && trigger != null && trigger.defaultBool)
                    {
                        trigger.defaultBool = false;
                        animator._stateHash = state.Key;
                        animator._entered = state.Value;
                        animator.Run(state.Value, true);
                    }
                }
                if (animator._entered == null)
                {
                    _moving.Remove(animator);
                }
            }
        }

        private void Run(List<StateMachineBehaviour> behaviours, bool enter)
        {
            foreach (StateMachineBehaviour behaviour in behaviours)
            {
                try
                {
                    if (enter)
                    {
                        behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
                    }
                    else
                    {
                        behaviour.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
                    }
                }
                catch (System.Exception e)
                {
                    Messages.LogException(e, behaviour, enter ? "OnStateEnter" : "OnStateExit");
                }
            }
        }

        internal static void ClearStates()
        {
            _moving.Clear();
        }

        public void ResetTrigger(string name) { Set(StringToHash(name), AnimatorControllerParameterType.Trigger).defaultBool = false; }
        public void ResetTrigger(int id) { Set(id, AnimatorControllerParameterType.Trigger).defaultBool = false; }
        public void SetBool(string name, bool value) { Set(StringToHash(name), AnimatorControllerParameterType.Bool).defaultBool = value; }
        public void SetBool(int id, bool value) { Set(id, AnimatorControllerParameterType.Bool).defaultBool = value; }
        public void SetFloat(string name, float value) { Set(StringToHash(name), AnimatorControllerParameterType.Float).defaultFloat = value; }
        public void SetFloat(int id, float value) { Set(id, AnimatorControllerParameterType.Float).defaultFloat = value; }
        public void SetInteger(string name, int value) { Set(StringToHash(name), AnimatorControllerParameterType.Int).defaultInt = value; }
        public void SetInteger(int id, int value) { Set(id, AnimatorControllerParameterType.Int).defaultInt = value; }

        public bool GetBool(string name)
        {
            AnimatorControllerParameter p = Find(StringToHash(name));
            return p != null && p.defaultBool;
        }

        public float GetFloat(string name)
        {
            AnimatorControllerParameter p = Find(StringToHash(name));
            return p != null ? p.defaultFloat : 0f;
        }

        public int GetInteger(string name)
        {
            AnimatorControllerParameter p = Find(StringToHash(name));
            return p != null ? p.defaultInt : 0;
        }

        public void Play(string stateName)
        {
            _stateHash = StringToHash(stateName);
        }

        public void Play(int stateNameHash)
        {
            _stateHash = stateNameHash;
        }

        /// <summary>Back to the controller's defaults: no parameters set, no state played.</summary>
        public void Rebind()
        {
            _params = new List<AnimatorControllerParameter>();
            _paramsOwner = this;
            _stateHash = 0;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>The state last played (hash 0 before any), at normalized time 0.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateHash);
        }

        /// <summary>No transition runs, so the next state is empty.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(0);
        }

        // A copy made by Instantiate gets its own parameters rather than sharing the original's.
        private List<AnimatorControllerParameter> Params()
        {
            if (_params == null || !ReferenceEquals(_paramsOwner, this))
            {
                List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
                if (_params != null)
                {
                    foreach (AnimatorControllerParameter p in _params)
                    {
                        list.Add(p.Copy());
                    }
                }
                _params = list;
                _paramsOwner = this;
            }
            return _params;
        }

        private AnimatorControllerParameter Find(int hash)
        {
            foreach (AnimatorControllerParameter p in Params())
            {
                if (p.nameHash == hash)
                {
                    return p;
                }
            }
            return null;
        }

        private AnimatorControllerParameter Set(int hash, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p = Find(hash);
            if (p == null)
            {
                string name;
                lock (HashNames)
                {
                    HashNames.TryGetValue(hash, out name);
                }
                p = new AnimatorControllerParameter { name = name, nameHash = hash };
                Params().Add(p);
            }
            p.type = type;
            return p;
        }
    }

    /// <summary>A parameter of the Animator: name, hash, type and current value.</summary>
    public class AnimatorControllerParameter
    {
        public AnimatorControllerParameter()
        {
        }

        public string name { get; internal set; }
        public int nameHash { get; internal set; }
        public AnimatorControllerParameterType type { get; internal set; }

        // The value last set (Unity's controller keeps these as defaults; here they are the live value).
        internal float defaultFloat;
        internal int defaultInt;
        internal bool defaultBool;

        internal AnimatorControllerParameter Copy()
        {
            return (AnimatorControllerParameter)MemberwiseClone();
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    /// <summary>A state of a layer: its hash and normalized time (always 0 here).</summary>
    public struct AnimatorStateInfo
    {
        private readonly int _hash;

        internal AnimatorStateInfo(int hash)
        {
            _hash = hash;
        }

        public int fullPathHash { get { return _hash; } }

        public float normalizedTime { get { return 0f; } }

        /// <summary>True when the name (full path or short) hashes to this state.</summary>
        public bool IsName(string name)
        {
            return _hash != 0 && Animator.StringToHash(name) == _hash;
        }
    }

    /// <summary>Base of the scripts an Animator state calls on entering and leaving it.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        protected StateMachineBehaviour()
        {
        }

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}

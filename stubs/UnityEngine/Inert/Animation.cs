// Stands in for Unity's legacy Animation, AnimationClip and AnimationState. Nothing is sampled
// headless but the curves that switch objects on and off (a GameObject's m_IsActive, as a scene
// builder sets them on a clip); a clip keeps a length that callers read for timing (settable, 0 by
// default), and states are made on first use by name so their speed can be set.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Legacy animation component: a default clip and named states.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private AnimationClip _clip;
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private List<AnimationState> _states;
        private Animation _statesOwner;

        public Animation()
        {
        }

        /// <summary>The default clip; a blank one is made on first read.</summary>
        public AnimationClip clip
        {
            get
            {
                if ((object)_clip == null)
                {
                    _clip = new AnimationClip();
                }
                return _clip;
            }
            set { _clip = value; }
        }

        /// <summary>The state of that name, made on first use.</summary>
        public AnimationState this[string name]
        {
            get
            {
                List<AnimationState> states = States();
                foreach (AnimationState state in states)
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                AnimationState made = new AnimationState(name);
                states.Add(made);
                return made;
            }
        }

        public void Stop()
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _clips[newName] = clip;
        }

        /// <summary>The clip added under that name, or null.</summary>
        public AnimationClip GetClip(string name)
        {
            AnimationClip clip;
            return name != null && _clips.TryGetValue(name, out clip) ? clip : null;
        }

        public IEnumerator GetEnumerator()
        {
            return States().ToArray().GetEnumerator();
        }

        // A copy made by Instantiate gets its own list rather than sharing the original's.
        private List<AnimationState> States()
        {
            if (_states == null || !ReferenceEquals(_statesOwner, this))
            {
                List<AnimationState> states = new List<AnimationState>();
                if (_states != null)
                {
                    foreach (AnimationState state in _states)
                    {
                        states.Add(new AnimationState(state.name) { speed = state.speed });
                    }
                }
                _states = states;
                _statesOwner = this;
            }
            return _states;
        }
    }

    /// <summary>An animation clip: its length, and the curves that switch objects on and off.</summary>
    public class AnimationClip : Object
    {
        private readonly List<KeyValuePair<string, AnimationCurve>> _activeCurves = new List<KeyValuePair<string, AnimationCurve>>();

        public AnimationClip()
        {
        }

        public float length { get; set; }

        /// <summary>Keeps a curve of a GameObject's m_IsActive at relativePath; others are not sampled.</summary>
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            if (type == typeof(GameObject) && propertyName == "m_IsActive")
            {
                _activeCurves.Add(new KeyValuePair<string, AnimationCurve>(relativePath, curve));
            }
        }

        /// <summary>Switches each object that a curve names under go on or off, as its curve stands at time.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
            foreach (KeyValuePair<string, AnimationCurve> curve in _activeCurves)
            {
                Transform target = string.IsNullOrEmpty(curve.Key) ? go.transform : go.transform.Find(curve.Key);
                if (target != null)
                {
                    target.gameObject.SetActive(curve.Value.Evaluate(time) > 0.5f);
                }
            }
        }
    }

    /// <summary>A named state of an Animation, with a playback speed.</summary>
    public class AnimationState
    {
        public AnimationState()
        {
            speed = 1f;
        }

        internal AnimationState(string name) : this()
        {
            this.name = name;
        }

        public string name { get; set; }

        public float speed { get; set; }
    }
}

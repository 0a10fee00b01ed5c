// Stands in for Unity's legacy Animation, AnimationClip and AnimationState. Nothing is sampled
// headless; a clip keeps a length that callers read for timing (settable, 0 by default), and
// states are made on first use by name so their speed can be set.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Legacy animation component: a default clip and named states.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private AnimationClip _clip;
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

    /// <summary>An animation clip: only its length is kept.</summary>
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        public float length { get; set; }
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

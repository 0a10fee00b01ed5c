/*
 * Keeps an Animator's parameter values and current state across its object being disabled and
 * enabled again. OnAnimDisable has to be called while the object is still active: it records every
 * Float, Bool and Int parameter and the state to resume. OnEnable writes them back, plays that
 * state and clears the record. Start clips resume at the loop clip with the same index, and end
 * clips resume at the walking state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class PreserveAnimatorOnDisable : MonoBehaviour
    {
        /// <summary>
        /// Taken in Start from the same object.
        /// </summary>
        Animator _anim;
        /// <summary>
        /// Zero means nothing has been recorded.
        /// </summary>
        int _lastClipNameHash;
        private const string ExitedName = "Walk_Casual";

        /// <summary>
        /// Parallel to ActionNames: EntryNames[i] resumes as ActionNames[i], so both arrays must
        /// keep the same order and length.
        /// </summary>
        private readonly string[] EntryNames = new string[] {
        "Action_Bed_Start",
        "Action_BarstoolStart_M",
        "Action_Boardgame_Start",
        "Action_BunkbedStart1_M",
        "Action_BunkbedStart2_M",
        "Action_Hometheatre_Start",
        "Action_CameraStart",
        "Action_PC_Start",
        "Action_VRStart",
        "Action_Photon_Start",
        "Action_MicrophoneStart",
        "Action_WashingStart_M",
        "Action_MerchStart_M",
        "Action_WhiteboardStart_M",
        "Action_ShowerStart_M",
        "Action_WCStart_M",
        "Action_PooltableStart_M"
    };

        private readonly string[] ActionNames = new string[] {
        "Action_Bed_Loop_1",
        "Action_BarstoolIdle",
        "Action_Boardgame_Idle_1",
        "Action_BunkbedIdle1_M",
        "Action_BunkbedIdle2_M",
        "Action_Hometheatre_Idle_1",
        "Action_CameraIdle1",
        "Action_PC_Play_1",
        "Action_VRIdle1",
        "Action_Photon_Play",
        "Action_MicrophoneIdle1",
        "Action_WashingIdle_M",
        "Action_MerchIdle_M",
        "Action_WhiteboardIdle_M",
        "Action_ShowerIdle",
        "Action_WCIdle",
        "Action_PooltableIdle2"

    };

        /// <summary>
        /// Only checked for membership, since every match resumes as ExitedName.
        /// </summary>
        private readonly string[] ExitNames = new string[] {
        "Action_Bed_End",
        "Action_BarstoolEnd_M",
        "Action_Boardgame_End",
        "Action_BunkbedEnd1_M",
        "Action_BunkbedEnd2_M",
        "Action_Hometheatre_End",
        "Action_CameraEnd",
        "Action_PC_End",
        "Action_VREnd",
        "Action_Photon_End",
        "Action_MicrophoneEnd",
        "Action_WashingEnd_M",
        "Action_MerchEnd_M",
        "Action_WhiteboardEnd_M",
        "Action_Shower_M",
        "Action_WCEnd_M",
        "Action_PooltableEnd_M"
    };

        /// <summary>
        /// Snapshot of one parameter. Trigger parameters are not stored, so their data stays null,
        /// and OnEnable skips them as well.
        /// </summary>
        class AnimParam
        {
            public UnityEngine.AnimatorControllerParameterType type;
            public string paramName;
            object data;

            public AnimParam(Animator anim,
                string paramName, AnimatorControllerParameterType type)
            {
                this.type = type;
                this.paramName = paramName;
                switch (type)
                {
                    case AnimatorControllerParameterType.Float:
                        this.data = anim.GetFloat(paramName); break;
                    case AnimatorControllerParameterType.Bool:
                        this.data = anim.GetBool(paramName); break;
                    case AnimatorControllerParameterType.Int:
                        this.data = anim.GetInteger(paramName); break;
                }
            }

            public object getData()
            {
                return data;
            }
        }

        List<AnimParam> _parms = new List<AnimParam>();

        void Start()
        {
            _anim = GetComponent<Animator>();
        }

        /// <summary>
        /// Returns without recording when the object is already inactive. Entries are appended here
        /// and cleared only by OnEnable or ClearSave, so two calls before re-enabling store each
        /// parameter twice, and the later values are applied last.
        /// </summary>
        public void OnAnimDisable()
        {
            if (!gameObject.activeSelf)
                return;

            for (int i = 0; i < _anim.parameters.Length; i++)
            {
                var p = _anim.parameters[i];
                AnimParam ap = new AnimParam(_anim, p.name, p.type);
                _parms.Add(ap);
            }

            _lastClipNameHash = GetCurrentAnimStateHash();
        }

        /// <summary>
        /// Reads layer 0 only. For example, a disable during Action_PC_Start resumes at
        /// Action_PC_Play_1, and any state not listed keeps its own full path hash.
        /// </summary>
        private int GetCurrentAnimStateHash()
        {
            AnimatorStateInfo info = _anim.GetCurrentAnimatorStateInfo(0);

            for (int i = 0; i < EntryNames.Length; i++)
            {
                if (info.IsName(EntryNames[i]))
                    return Animator.StringToHash(ActionNames[i]);
            }

            for (int i = 0; i < ExitNames.Length; i++)
            {
                if (info.IsName(ExitNames[i]))
                    return Animator.StringToHash(ExitedName);
            }

            return info.fullPathHash;
        }

        /// <summary>
        /// On the first enable, which Unity runs before Start, nothing has been recorded yet, so
        /// _anim is not touched.
        /// </summary>
        private void OnEnable()
        {
            foreach (var p in _parms)
            {
                switch (p.type)
                {
                    case AnimatorControllerParameterType.Float:
                        _anim.SetFloat(p.paramName, (float)p.getData()); break;
                    case AnimatorControllerParameterType.Bool:
                        _anim.SetBool(p.paramName, (bool)p.getData()); break;
                    case AnimatorControllerParameterType.Int:
                        _anim.SetInteger(p.paramName, (int)p.getData()); break;
                }
            }

            if (_lastClipNameHash != 0)
                _anim.Play(_lastClipNameHash);

            _lastClipNameHash = 0;

            // The record is used once and then cleared.
            _parms.Clear();
        }

        /// <summary>
        /// Drops the snapshot, so the next enable leaves the animator as it is.
        /// </summary>
        public void ClearSave()
        {
            _parms.Clear();
            _lastClipNameHash = 0;
        }
    }
}

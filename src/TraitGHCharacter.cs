/*
 * Plays a highlight when a player's trait fires in a match. A prebuilt figure of that player
 * appears on the left or right, posed and animated, while a dedicated camera animates in and the
 * kill feed and camera info fade. InitializeTraitGH must run once before Show, because it maps
 * each player controller to a figure. Show queues behind a running highlight or cuts it short.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TELVILIO
{
    public class TraitGHCharacter : MonoBehaviour
    {
        [Serializable]
        public class GHAnimationOffset
        {
            [SerializeField]
            int _Num;
            [SerializeField]
            Vector3 _OffsetPos;
            [SerializeField]
            Vector3 _OffsetRot;

            public GHAnimationOffset(int Num, Vector3 Pos, Vector3 Rot)
            {
                _Num = Num;
                _OffsetPos = Pos;
                _OffsetRot = Rot;
            }

            public int Num { get { return _Num; } }
            public Vector3 OffsetPos { get { return _OffsetPos; } }
            public Vector3 OffsetRot { get { return _OffsetRot; } }
        }

        // Animation

        [Header("Animation")]
        [SerializeField]
        Animator _CameraAnimator;
        [SerializeField]
        float _Anim_Speed = 1f;

        // GH Models

        [Header("GH Models")]
        [SerializeField]
        GameObject[] _ghModelTL;
        /// <summary>
        /// Figure slots indexed like the team player lists: InitializeTraitGH fills _ghModelTL from
        /// one team and this array from the other, so each needs at least as many slots as its team
        /// has players. Each slot uses child 0 when the player's Gender is true and child 1
        /// otherwise.
        /// </summary>
        [SerializeField]
        GameObject[] _ghModelTR;
        [SerializeField]
        GHAnimationOffset[] _GhOffset;
        Vector3 _ghPosOri;
        Vector3 _ghRotOri;

        // Trait Text

        [Header("Trait Text")]
        [SerializeField]
        UILabel _TraitPositive;
        [SerializeField]
        UILabel _TraitNegative;

        // Trait Particle System

        [Header("Trait Particle System")]
        [SerializeField]
        ParticleSystem[] _TraitEffect;
        /// <summary>
        /// Two colors each: index 0 becomes the particles' start-color maximum and index 1 the
        /// minimum.
        /// </summary>
        [SerializeField]
        Color[] _TraitEffectPositiveColor;
        [SerializeField]
        Color[] _TraitEffectNegativeColor;

        // Camera

        Camera _Cam;

        // This Animation

        bool isTerrorist;
        /// <summary>
        /// Side of the previous activator; compared with isTerrorist to pick the camera's exit
        /// direction when a highlight is cut short.
        /// </summary>
        bool isOldTerrorist;
        /// <summary>
        /// True from when a highlight claims the camera until it finishes or is removed; later
        /// highlights wait on it.
        /// </summary>
        bool IsAnimating;
        /// <summary>
        /// Set while RemovingModel runs, so a further Show tears the figure down at once instead of
        /// starting another removal.
        /// </summary>
        bool IsAnimatingRemovingModel;
        GameObject AnimatingModel;
        Animator AnimatingAnim;

        // Test

        [Header("Test")]
        [SerializeField]
        bool Disable;

        Dictionary<PlayerController, GameObject> _ghDicChar;

        void Awake()
        {
            _Cam = _CameraAnimator.transform.GetChild(0).GetComponent<Camera>();
        }

        public void InitializeTraitGH()
        {
            _ghDicChar = new Dictionary<PlayerController, GameObject>();
            // True when the match stats report side 0; it decides which team entry fills which
            // side of figures.
            isTerrorist = DataMatchStat.GetInstance().Side == 0;

            // Uses the opponent list of team entry 0 when isTerrorist is false and entry 1
            // otherwise. The right slots below take the other entry's list, so each side gets a
            // different team.
            List<PlayerController> _ctList = BaseExtendScreen<MatchScreen>.GetInstance().Match.TeamList[!isTerrorist ? 0 : 1].OppTeam.PlayerList;
            for (int i = 0; i < _ctList.Count; i++)
            {
                GHFigureController ctFC;
                GameObject ct = _ghModelTL[i];
                // Gender true activates child 0 and false child 1. Show picks the animator by the
                // same rule, so the two must stay in step.
                if (_ctList[i].Stats.PlayerData.Gender)
                {
                    ct.transform.GetChild(0).gameObject.SetActive(true);
                    ct.transform.GetChild(1).gameObject.SetActive(false);
                    ctFC = ct.transform.GetChild(0).GetComponent<GHFigureController>();
                }
                else
                {
                    ct.transform.GetChild(0).gameObject.SetActive(false);
                    ct.transform.GetChild(1).gameObject.SetActive(true);
                    ctFC = ct.transform.GetChild(1).GetComponent<GHFigureController>();
                }
                ct.name = _ctList[i].Stats.PlayerData.Name;
                _ghDicChar.Add(_ctList[i], ct);
                ctFC.ChangeWholeFigure(_ctList[i].Stats.PlayerData);
            }

            List<PlayerController> _teroList = BaseExtendScreen<MatchScreen>.GetInstance().Match.TeamList[isTerrorist ? 0 : 1].OppTeam.PlayerList;
            for (int i = 0; i < _teroList.Count; i++)
            {
                GHFigureController teroFC;
                GameObject tero = _ghModelTR[i];
                if (_teroList[i].Stats.PlayerData.Gender)
                {
                    tero.transform.GetChild(0).gameObject.SetActive(true);
                    tero.transform.GetChild(1).gameObject.SetActive(false);
                    teroFC = tero.transform.GetChild(0).GetComponent<GHFigureController>();
                }
                else
                {
                    tero.transform.GetChild(0).gameObject.SetActive(false);
                    tero.transform.GetChild(1).gameObject.SetActive(true);
                    teroFC = tero.transform.GetChild(1).GetComponent<GHFigureController>();
                }
                tero.name = _teroList[i].Stats.PlayerData.Name;
                _ghDicChar.Add(_teroList[i], tero);
                teroFC.ChangeWholeFigure(_teroList[i].Stats.PlayerData);
            }

            // The base pose comes from the first left slot, which must exist; highlight types
            // without an offset entry use it.
            _ghPosOri = _ghModelTL[0].transform.localPosition;
            _ghRotOri = _ghModelTL[0].transform.localEulerAngles;

            GHModelDisableAll();
            Debug.Log("MatchTraitGHCreated");
        }

        public void Show(GameTrait TraitData, PlayerController activator, OtherUserPlayerData activatorData, bool isActivatorTero)
        {
            if (Disable) return;
            GameObject activatorModel = _ghDicChar[activator];

            // Unity's bool conversion is false for a destroyed object, so a destroyed figure skips
            // the highlight.
            if ((bool)activatorModel)
            {
                // A running highlight is interrupted. If it is already being removed, it is torn
                // down at once; otherwise a removal animation starts. StopAllCoroutines also ends
                // the old GHAnimation and any running fades.
                if (IsAnimating)
                {
                    if (IsAnimatingRemovingModel)
                    {
                        StopAllCoroutines();
                        RemoveModel(true);
                    }
                    else
                    {
                        StopAllCoroutines();
                        StartCoroutine(RemovingModel());
                    }
                }

                Animator activatorAnim = activatorModel.transform.GetChild(activatorData.Gender ? 0 : 1).GetComponentInChildren<Animator>();
                _Cam.enabled = true;
                // The new GHAnimation polls IsAnimating, so after an interruption it starts only
                // once RemoveModel clears the flag. The camera it uses is switched off again at
                // the end of GHAnimation or by RemoveModel(true).
                StartCoroutine(GHAnimation(activatorAnim, activatorModel, isActivatorTero, TraitData.IsPositive, TraitData.Name));
            }
        }

        /// <summary>
        /// Resets the running highlight's animator to Start, hides every figure and clears both
        /// flags. The camera stays on only when DisableCamera is false, as in RemovingModel, where
        /// another highlight follows.
        /// </summary>
        void RemoveModel(bool DisableCamera)
        {
            AnimatingAnim.Play("Start");
            AnimatingModel.SetActive(false);
            GHModelDisableAll();
            _Cam.enabled = !DisableCamera;
            IsAnimating = false;
            IsAnimatingRemovingModel = false;
        }

        void GHModelDisableAll()
        {
            foreach(GameObject ghObject in _ghModelTL)
            {
                ghObject.SetActive(false);
            }
            foreach (GameObject ghObject in _ghModelTR)
            {
                ghObject.SetActive(false);
            }
        }

        /// <summary>
        /// Matches the entry rule in GHAnimation, which plays the Left state when isTerrorist
        /// equals the activator's side; Old compares against the previous activator instead.
        /// </summary>
        bool IsLeft(bool Tero, bool Old)
        {
            return Old ? isOldTerrorist == Tero : isTerrorist == Tero;
        }

        IEnumerator RemovingModel()
        {
            IsAnimatingRemovingModel = true;
            if(_CameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < .25f)
            {
                yield return new WaitForFixedUpdate();
            }
            // Reset first drops a stale Start trigger. Right is set when the previous activator's
            // side differs from isTerrorist, mirroring the direction chosen on entry.
            _CameraAnimator.ResetTrigger("Start");
            _CameraAnimator.SetBool("Right", isTerrorist != isOldTerrorist);
            _CameraAnimator.SetTrigger("Start");
            // Waits for a transition to begin and then to end, so the figure is removed only after
            // the camera has left the highlight state.
            while (!_CameraAnimator.IsInTransition(0))
            {
                yield return new WaitForFixedUpdate();
            }
            while (_CameraAnimator.IsInTransition(0))
            {
                yield return new WaitForFixedUpdate();
            }
            
            RemoveModel(false);
        }

        IEnumerator GHAnimation(Animator Anim, GameObject Model, bool isActivatorTero, bool IsPositive, string Name)
        {
            while (IsAnimating)
            {
                yield return new WaitForFixedUpdate();
            }
            IsAnimating = true;
            yield return new WaitForFixedUpdate();
            Model.SetActive(true);
            _CameraAnimator.ResetTrigger("End");
            // Left when the activator is on the isTerrorist side and Right otherwise; the state
            // name is that side plus Start, for example RightStart.
            _CameraAnimator.Play((isTerrorist != isActivatorTero ? "Right" : "Left") + "Start");
            if (IsPositive)
            {   
                _TraitPositive.gameObject.SetActive(true);
                _TraitNegative.gameObject.SetActive(false);
                for (int i = 0; i < _TraitEffect.Length; i++)
                {
                    ParticleSystem.MainModule main = _TraitEffect[i].main;
                    ParticleSystem.MinMaxGradient mMG = main.startColor;
                    // The positive pair sets both particle colors. MinMaxGradient is a struct, so
                    // it must be assigned back to startColor to take effect.
                    mMG.colorMax = _TraitEffectPositiveColor[0];
                    mMG.colorMin = _TraitEffectPositiveColor[1];
                    main.startColor = mMG;
                }
                _TraitPositive.text = Name + "!";
            }
            else
            {
                _TraitPositive.gameObject.SetActive(false);
                _TraitNegative.gameObject.SetActive(true);
                for (int i = 0; i < _TraitEffect.Length; i++)
                {
                    ParticleSystem.MainModule main = _TraitEffect[i].main;
                    ParticleSystem.MinMaxGradient mMG = main.startColor;
                    mMG.colorMax = _TraitEffectNegativeColor[0];
                    mMG.colorMin = _TraitEffectNegativeColor[1];
                    main.startColor = mMG;
                }
                _TraitNegative.text = Name + "!";
            }

            // Highlight type is 3 for a negative trait. For a positive one, Random.Range(0,10)
            // gives 0 to 9: 5 to 9 yield 2 and 0 to 4 yield 0, an even split.
            int Num = !IsPositive ? 3 : UnityEngine.Random.Range(0,10) >= 5 ? 2 : 0;
            bool IsOffset = false;
            foreach(GHAnimationOffset GHO in _GhOffset)
            {
                if(GHO.Num == Num)
                {
                    IsOffset = true;
                    // On the right side the pose is mirrored by negating position x and rotation y
                    // and z. For example, an offset position (1, 0, 2) becomes (-1, 0, 2).
                    Model.transform.localPosition = isTerrorist != isActivatorTero ? new Vector3(-GHO.OffsetPos.x, GHO.OffsetPos.y, GHO.OffsetPos.z) : GHO.OffsetPos;
                    Model.transform.localEulerAngles = isTerrorist != isActivatorTero ? new Vector3(GHO.OffsetRot.x, -GHO.OffsetRot.y, -GHO.OffsetRot.z) : GHO.OffsetRot;
                }
            }
            if (!IsOffset)
            {
                Model.transform.localPosition = isTerrorist != isActivatorTero ? new Vector3(-_ghPosOri.x, _ghPosOri.y, _ghPosOri.z) : _ghPosOri;
                Model.transform.localEulerAngles = isTerrorist != isActivatorTero ? new Vector3(_ghRotOri.x, -_ghRotOri.y, -_ghRotOri.z) : _ghRotOri;
            }
            Anim.speed = _Anim_Speed;
            Anim.SetInteger("HighlightType", Num);
            Anim.SetTrigger("TriggerHighlight");

            AnimatingModel = Model;
            AnimatingAnim = Anim;
            // Records this activator's side so an interrupting Show can choose the exit direction
            // in RemovingModel.
            isOldTerrorist = isActivatorTero;
            // Fades the kill feed to 0.125 and the camera info to 0.05 over about one second while
            // the figure plays; both return to 1 when the clip ends.
            CrossAlphaKillFeed(.125f, 1);
            CrossAlphaCameraInfo(.05f, 1);

            yield return new WaitForFixedUpdate();
            while(Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return new WaitForFixedUpdate();
            }
            // After one full play of the figure's clip, the camera exit fires. The coroutine then
            // waits for that transition to start and finish and for the next state to play
            // through, before hiding the figure and camera.
            _CameraAnimator.SetTrigger("End");
            CrossAlphaKillFeed(1, 1);
            CrossAlphaCameraInfo(1, 1);
            while (!_CameraAnimator.IsInTransition(0))
            {
                yield return new WaitForFixedUpdate();
            }
            while (_CameraAnimator.IsInTransition(0))
            {
                yield return new WaitForFixedUpdate();
            }
            while (_CameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return new WaitForFixedUpdate();
            }
            Anim.Play("Start");
            Model.SetActive(false);
            _Cam.enabled = false;
            IsAnimating = false;
        }

        void CrossAlphaKillFeed(float value, float time)
        {
            StopCoroutine("CrossingAlphaKillFeed");
            StartCoroutine(CrossingAlphaKillFeed(value, time));
        }

        /// <summary>
        /// Each frame lerps from the current alpha toward the target by t/time, so the approach
        /// speeds up as t grows. After the loop the target is set exactly, so a time of 1 finishes
        /// within about one second.
        /// </summary>
        IEnumerator CrossingAlphaKillFeed(float value, float time)
        {
            float t = 0;
            UIWidget UW = BaseExtendScreen<MatchScreen>.GetInstance().Killfeed.GetComponent<UIWidget>();
            while (t < time)
            {
                UW.alpha = Mathf.Lerp(UW.alpha, value, t / time);
                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            UW.alpha = value;
        }

        void CrossAlphaCameraInfo(float value, float time)
        {
            StopCoroutine("CrossingAlphaCameraInfo");
            StartCoroutine(CrossingAlphaCameraInfo(value, time));
        }

        IEnumerator CrossingAlphaCameraInfo(float value, float time)
        {
            float t = 0;
            // The first child, the name label and the weapon label fade together: only the first
            // is lerped, and the others copy its alpha.
            AnimatedAlpha[] AA = new AnimatedAlpha[]
            {
                BaseExtendScreen<MatchScreen>.GetInstance().CameraInfo.transform.GetChild(0).GetComponent<AnimatedAlpha>(),
                BaseExtendScreen<MatchScreen>.GetInstance().CameraInfo.NameLabel.GetComponent<AnimatedAlpha>(),
                BaseExtendScreen<MatchScreen>.GetInstance().CameraInfo.WeaponLabel.GetComponent<AnimatedAlpha>()
            };
            while (t < time)
            {
                if (AA.Length > 0)
                {
                    AA[0].alpha = Mathf.Lerp(AA[0].alpha, value, t / time);
                    if (AA.Length > 1)
                    {
                        for (int i = 1; i < AA.Length; i++)
                        {
                            AA[i].alpha = AA[0].alpha;
                        }
                    }
                }
                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            foreach (AnimatedAlpha aa in AA)
            {
                aa.alpha = value;
            }
        }
    }
}

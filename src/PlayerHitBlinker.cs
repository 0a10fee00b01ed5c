/*
 * Flashes a player's character materials when Play is called. The first call caches the materials
 * of whichever of MPlayerModel or FPlayerModel is active. Each call restarts DoBlink, which for
 * Duration seconds moves Blink toward 1 and writes each BlinkColor gradient and Curve, sampled at
 * Blink, into every cached material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class PlayerHitBlinker : MonoBehaviour
    {
        public float Duration = 1f;
        [Range(0f, 1f)]
        public float Blink;

        public AnimationCurve Curve;

        [SerializeField]
        private string Blink_ValueName;

        [SerializeField]
        public BlinkColor[] Colors;

        private List<Material> _Mats;
        private PlayerViewer _PV;
        [Header("Test"), SerializeField]
        private bool Test;

        #region " Monos "
        private void Awake()
        {
            _PV = GetComponent<PlayerViewer>();
        }
        #endregion

        #region " Functions "
        private void CollectMats()
        {
            _Mats = new List<Material>();
            PlayerSkinController _PSC = (_PV.PlayerSlot.MPlayerModel.gameObject.activeInHierarchy) ? _PV.PlayerSlot.MPlayerModel : _PV.PlayerSlot.FPlayerModel;
            foreach (Material mat in _PSC.CharaSkin.materials)
            {
                _Mats.Add(mat);
            }
            
        }

        public void Play()
        {
            // Materials are gathered once, and the cache is kept even if the other model becomes
            // active later.
            if (_Mats == null)
                CollectMats();

            // Stopping by name before starting keeps only one blink running; the string form is
            // needed because StopCoroutine with a name stops only coroutines started by name.
            StopCoroutine("DoBlink");
            StartCoroutine("DoBlink");
        }

        private void SetColor(float time)
        {
            foreach (Material mat in _Mats)
            {
                foreach (BlinkColor col in Colors)
                {
                    mat.SetColor(col.Shader_ColorName, col.Color.Evaluate(time));
                }

                mat.SetFloat(Blink_ValueName, Curve.Evaluate(time));
            }
        }

        private System.Collections.IEnumerator DoBlink()
        {
            // Blink starts at 0.25 unless it is already 0.75 or more, in which case it starts at
            // 0. With Duration 1, at 0.5 seconds the lerp moves it halfway from its current value
            // to 1, so the steps compound frame by frame.
            Blink = (Blink < 0.75f) ? 0.25f : 0f;
            float _time = 0f;
            while (_time < Duration)
            {
                Blink = Mathf.Lerp(Blink, 1f, _time / Duration);
                SetColor(Blink);
                _time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        #endregion

        [Serializable]
        public class BlinkColor
        {
            [SerializeField]
            private string _Shader_ColorName;
            public string Shader_ColorName
            {
                get { return _Shader_ColorName; }
            }
            public Gradient Color;
        }
    }
}

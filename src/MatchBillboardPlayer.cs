/*
 * Drives one player's floating billboard during a match: the name, health bar, reload bar, damage
 * numbers, active-card animation and a zoom-driven scale. Setup binds it to a player and match and
 * places it. PrepareRound resets the damage queue and the pending hide each round, and RoundUpdate
 * then shows the billboard. ShowDamage only queues entries. Update refreshes health and drains
 * that queue to the screen's asset pool depending on the match state. DeathHide and SkipRound
 * share the _hideRoutine reference, so a delayed hide runs at most once at a time and can be
 * cancelled.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchBillboardPlayer : MonoBehaviour
    {
        #region Members
        public MatchScreen Screen;
        public UILabel NameLabel;
        public UISprite HealthBar;
        public Transform UpperContainer;
        public Transform DamageContainer;
        public MatchReloadBar ReloadBar;

        public Transform ScaleContainer;
        public ActiveCardBillboard ActiveCardAnim;
        public MatchTacticThumbUI TacticThumbInfo;
        public CustomUIViewPort ViewPort;
        public UIPanel Panel;

        private const int NameFontSize = 15;
        private const int MarginAdjust = 10;
        private PlayerController _player;
        private MatchController _match;

        /// <summary>
        /// Holds the running DelayHide coroutine; non-null means a hide is pending, which stops
        /// DeathHide from starting another.
        /// </summary>
        private System.Collections.IEnumerator _hideRoutine;
        /// <summary>
        /// Damage entries queued by ShowDamage and drained by Update; it is created in
        /// PrepareRound, so that must run before ShowDamage or before Update reaches its Running or
        /// Paused flush.
        /// </summary>
        private System.Collections.Generic.List<DamagePool> _pool;

        public float ScaleValue = 1f;
        private const float ZoomInMod = 0.1f;
        private const float ZoomOutMod = 0.03f;
        #endregion
        #region Behaviours
        public PlayerController Player
        {
            get { return _player; }
        }

        [ContextMenu("Adjust Scale")]
        public void AdjustScale()
        {
            AdjustScale(ScaleValue);
        }

        public void PrepareRound()
        {
            _hideRoutine = null;
            _pool = new System.Collections.Generic.List<DamagePool>();
            ReloadBar.PrepareRound();
        }

        public void Setup(PlayerController player, MatchController match, int index, BillboardPort portInfo)
        {
            _player = player;
            _match = match;
            // Each index draws one depth higher, so later billboards render above earlier ones:
            // index 0 gives depth 11, index 2 gives 13.
            Panel.depth = 11 + index;

            ViewPort.SetTopLeftBottomRight(portInfo);
            portInfo.Widget.SetAnchor(player.Viewer.PlayerSlot.UIAnchor.gameObject, -1, -1, 1, 1);
            // Spreads billboards 100 units apart along x by their index.
            transform.localPosition = new Vector3(index * 100, 0, 0);
        }

        public void SkipRound()
        {
            ActiveCardAnim.Hide();
            
            // Cancels a pending delayed hide so it cannot switch the billboard off after the skip;
            // the object is deactivated below only when the player is dead.
            if (_hideRoutine != null)
            {
                StopCoroutine(_hideRoutine);
                _hideRoutine = null;
            }

            if (_player.Model.IsDead())
            {
                gameObject.SetActive(false);
            }
        }

        public void AdjustScale(float scaleValue)
        {
            // Shrinking doubles the offset: scale 1.5 gives diff 0.5 and a y offset of 5, while
            // scale 0.8 gives diff -0.4, doubled to -0.8, for a y offset of -8.
            float diff = scaleValue - 1;
            if (diff < 0)
            {
                diff *= 2f;
            }

            ScaleContainer.localPosition = Vector3.up * (MarginAdjust * diff);
            ScaleContainer.localScale = Vector3.one * scaleValue;
            // The font size grows with scale while the label's transform gets the inverse scale,
            // so size follows the container through the font rather than through stretching: scale
            // 1.5 gives font 23 (ceiling of 22.5) at local scale about 0.667.
            NameLabel.fontSize = Mathf.CeilToInt(NameFontSize * scaleValue);
            NameLabel.transform.localScale = Vector3.one / scaleValue;
        }

        public void SetFirstAnim(BaseUserCards cardData)
        {
            TacticThumbInfo.SetCard(cardData);
            ActiveCardAnim.ShowFirstCardAnim(cardData);
        }

        public void ShowDamage(int damage, bool isCritical)
        {
            var damageType = MatchDamage.DamageType.Normal;

            // Zero or negative damage shows as a miss even when isCritical is set, so critical
            // only applies to positive damage.
            if (damage <= 0)
            {
                damageType = MatchDamage.DamageType.Miss;
            }
            else if (isCritical)
            {
                damageType = MatchDamage.DamageType.Critical;
            }

            // Nothing is displayed here; Update shows the entry later.
            _pool.Add(new DamagePool(damage, damageType));
        }

        public void ShowEffect(System.Collections.Generic.Dictionary<string, string> effectPairing)
        {
            ActiveCardAnim.ShowEffect(effectPairing, "ActiveTrait");
        }

        public void AdjustZoom(float zoomValue)
        {
            // Zooming in and out use different rates, and the result replaces ScaleValue rather
            // than adding to it: zoomValue 2 gives 1.2, and zoomValue -2 gives 0.94.
            float zoomOffset = 1f;
            if (zoomValue > 0)
            {
                zoomOffset += zoomValue * ZoomInMod;
            }
            else
            {
                zoomOffset += zoomValue * ZoomOutMod;
            }

            ScaleValue = zoomOffset;
            AdjustScale();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion
        #region Functions
        public void RoundUpdate()
        {
            gameObject.SetActive(true);
            NameLabel.text = _player.Stats.PlayerData.Name;
            HealthBar.fillAmount = 1;
        }

        public void Update()
        {
            if (_match != null)
            {
                // Health is left alone during Initialize and RoundStart, so the full bar set by
                // RoundUpdate stays until play moves on.
                if (_match.State != MatchController.GameState.Initialize && _match.State != MatchController.GameState.RoundStart)
                {
                    if (_player.Model.IsDead())
                    {
                        HealthBar.fillAmount = 0;
                    }
                    else
                    {
                        HealthBar.fillAmount = _player.Model.GetHealthPercent();
                    }
                }
                // Damage queued in any other state waits until the match is Running or Paused.
                if (_match.State == MatchController.GameState.Running || _match.State == MatchController.GameState.Paused)
                {
                    if (_pool.Count > 0)
                    {
                        foreach (var dmg in _pool)
                        {
                            dmg.Show(Screen, DamageContainer);
                        }
                        _pool.Clear();
                    }
                }
            }
        }

        public void DeathHide()
        {
            // Ignores repeat calls while a hide is already pending.
            if (_hideRoutine == null)
            {
                HealthBar.fillAmount = 0;
                ReloadBar.HideReload();

                // Unity cannot start a coroutine on an inactive object, so an already hidden
                // billboard only has its bars cleared.
                if (gameObject.activeInHierarchy)
                {
                    _hideRoutine = DelayHide();
                    StartCoroutine(_hideRoutine);
                }
            }
        }

        private System.Collections.IEnumerator DelayHide()
        {
            yield return new WaitForSeconds(0.5f);
            gameObject.SetActive(false);
            // Clearing the reference lets a later DeathHide start a new hide.
            _hideRoutine = null;
        }
        #endregion
        #region Pooling
        /// <summary>
        /// One queued damage number, holding its value and display type, shown later through the
        /// screen's asset pool under the damage container.
        /// </summary>
        private class DamagePool
        {
            private int _damage;
            private MatchDamage.DamageType _type;
            public DamagePool(int damage, MatchDamage.DamageType type)
            {
                _damage = damage;
                _type = type;
            }

            public void Show(MatchScreen screen, Transform damageContainer)
            {
                var dmg = screen.AssetPool.GetDamageUI(_type);
                UtilGeneral.SetParent(dmg.gameObject, damageContainer);
                dmg.ShowDamage(_damage);
            }
        }
        #endregion
    }
}

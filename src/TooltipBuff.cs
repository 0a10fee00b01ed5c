/*
 * Tooltip listing a player's active traits, split into a buff panel and a debuff panel. Show
 * copies the traits and sorts them by IsPositiveBuff. It fills each panel through
 * TooltipBuffItem.Show and stacks the debuff panel below the buff panel. It then sets its own
 * height offset and clamps its vertical position into the camera viewport. The static Current
 * points at the tooltip last shown, so HideAllTooltipBuff can close it from anywhere.
 */
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace TELVILIO
{
    public class TooltipBuff : MonoBehaviour
    {
        /// <summary>
        /// Only one tooltip is tracked: Show overwrites it and Hide clears it.
        /// </summary>
        private static TooltipBuff Current;
        public TooltipBuffItem Buff;
        public TooltipBuffItem Debuff;

        [Header("Buff Debuff Calculation")]
        public int StartHeight;
        public int Padding;

        private List<PlayerTraitController> _traitList;
        private MatchPlayerBuff _playerBuff;

        public static void HideAllTooltipBuff()
        {
            if (Current != null)
            {
                Current.Hide();
            }
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which loads the
        /// defaults.
        /// </summary>
        private void Reset()
        {
            DefaultValue();
        }

        [ContextMenu("Default Value")]
        public void DefaultValue()
        {
            StartHeight = 0;
            Padding = 10;
        }

        public void Show(IEnumerable<PlayerTraitController> trait, MatchPlayerBuff playerBuff)
        {
            _traitList = trait.ToList();
            _playerBuff = playerBuff;

            gameObject.SetActive(true);
            Current = this;

            // Current is set before this check, so the early Hide both deactivates the tooltip and
            // clears Current again.
            if (!_playerBuff.IsPress || _traitList.Count == 0)
            {
                Hide();
                return;
            }

            List<PlayerTraitController> buffList = new List<PlayerTraitController>();
            List<PlayerTraitController> debuffList = new List<PlayerTraitController>();

            foreach (PlayerTraitController tr in _traitList)
            {
                if (tr.IsPositiveBuff)
                {
                    buffList.Add(tr);
                }
                else
                {
                    debuffList.Add(tr);
                }
            }

            // Stays at StartHeight when there is no buff panel, so the debuff panel takes that
            // spot. Otherwise it sits just below the buff panel. For example, buff y 100,
            // background 80 and Padding 10 give debuff y 10.
            int startHeight = StartHeight;

            int totalHeight = Padding;
            if (buffList.Count == 0)
            {
                Buff.gameObject.SetActive(false);
            }
            else
            {
                Buff.gameObject.SetActive(true);
                Buff.Show(buffList, true, _playerBuff);
                Vector3 v1 = Buff.transform.localPosition;
                // Background.height is read after Buff.Show, which resizes it to fit the rows.
                startHeight = (int)v1.y - (Buff.Background.height + Padding);

                totalHeight += Buff.Background.height;
            }

            if (debuffList.Count == 0)
            {
                Debuff.gameObject.SetActive(false);
            }
            else
            {
                Debuff.gameObject.SetActive(true);
                Debuff.Show(debuffList, false, _playerBuff);
                Vector3 v1 = Debuff.transform.localPosition;
                Debuff.transform.localPosition = new Vector3(v1.x, startHeight, v1.z);
                totalHeight += Debuff.Background.height;
            }


            Vector3 v = transform.localPosition;
            // y is half of Padding plus the visible panel heights, using integer division. For
            // example, 10 + 80 + 115 = 205 gives y 102.
            transform.localPosition = new Vector3(v.x, totalHeight / 2, v.z);


            // Converts to viewport space, clamps y into 0..1 and converts back, so the tooltip's
            // origin stays vertically on screen. x is not clamped.
            Camera camera = NGUITools.FindCameraForLayer(gameObject.layer);
            Vector3 screenPoint = camera.WorldToViewportPoint(transform.position);
            screenPoint.y = Mathf.Max(screenPoint.y, 0);
            screenPoint.y = Mathf.Min(screenPoint.y, 1);
            Vector3 worldPoint = camera.ViewportToWorldPoint(screenPoint);
            transform.position = worldPoint;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Current = null;
        }

        public void Close()
        {
            Hide();
        }
    }
}

using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// The attribute triangle: one corner each for offense, tactic and mental, at the share of
    /// the config's MaxAttrGroup that the group reaches. A second triangle shows a member's
    /// potential once every potential stat is revealed.
    /// </summary>
    public class ChartAttrDisplay : MonoBehaviour
    {
        /// <summary>
        /// Corner directions in degrees: offense up, tactic lower left, mental lower right.
        /// </summary>
        private static readonly float[] _cornerAngles = { 90f, 210f, 330f };

        public DepthManager DepthControl;
        public LineRenderer CurrentTriangle;
        public LineRenderer PotentialTriangle;
        public TweenColor PotentialTween;
        /// <summary>
        /// Distance from the centre to a corner at the full MaxAttrGroup.
        /// </summary>
        public float Radius = 100f;

        /// <summary>
        /// Team charts pass a sum of attributes with the number of players in it, so the corners
        /// show the average.
        /// </summary>
        public void CreateTriangle(PlayerAttribute attr, int playerCount)
        {
            SetTriangle(CurrentTriangle, attr, playerCount);
            PotentialTriangle.gameObject.SetActive(false);
        }

        /// <summary>
        /// The potential triangle is drawn only for the player's own members, and shown only when
        /// none of their potential stats is locked.
        /// </summary>
        public void CreateTriangle(OtherUserPlayerData playerData)
        {
            SetTriangle(CurrentTriangle, playerData.CurrentAttr, 1);

            var selfData = playerData as SelfUserPlayerData;
            if (selfData != null)
            {
                SetTriangle(PotentialTriangle, selfData.CalculateMax(), 1);
                PotentialTriangle.gameObject.SetActive(selfData.Potential.CountLockedStats() == 0);
            }
            else
            {
                PotentialTriangle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the potential triangle at once and then runs the callback.
        /// </summary>
        public void ActivatePotentialMesh(EventDelegate.Callback callback)
        {
            PotentialTriangle.gameObject.SetActive(true);
            UtilGeneral.ExecuteCallback(ref callback);
        }

        public void PlayPotentialAnim(Color to, Color from)
        {
            PotentialTween.from = from;
            PotentialTween.to = to;
            PotentialTween.ResetToBeginning();
            PotentialTween.PlayForward();
        }

        /// <summary>
        /// Four points: the three corners and the first one again to close the outline. A group
        /// above the maximum stops at the full radius.
        /// </summary>
        private void SetTriangle(LineRenderer triangle, PlayerAttribute attr, int playerCount)
        {
            int[] groups = { attr.GetOffense(), attr.GetTactic(), attr.GetMental() };
            float max = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxAttrGroup * Mathf.Max(playerCount, 1);

            Vector3[] points = new Vector3[groups.Length + 1];
            for (int i = 0; i < groups.Length; i++)
            {
                float angle = _cornerAngles[i] * Mathf.Deg2Rad;
                float share = Mathf.Clamp01(groups[i] / max);
                points[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * (Radius * share);
            }
            points[groups.Length] = points[0];

            triangle.positionCount = points.Length;
            triangle.SetPositions(points);
        }
    }
}

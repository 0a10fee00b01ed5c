/*
 * Maps a player type code to one of six tier podiums and controls which one is visible. GetPodium
 * only looks the podium up, so a figure can be set on it while it stays hidden. SetPodium hides
 * the base and every tier, then shows the match. ResetPodium brings back the bare base. The two
 * switches must list the same codes.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PodiumContainer : MonoBehaviour 
	{
        public GameObject Base;
		public Podium Ordinary;
		public Podium Bronze;
		public Podium Silver;
		public Podium Gold;
		public Podium Platinum;
        public Podium God;

		/// <summary>
		/// Codes are matched exactly: P101–P103 give Ordinary, up through P501–P503 for Platinum,
		/// and only P601 gives God. For example, "P302" returns Silver, while "P104" logs an error
		/// and returns null.
		/// </summary>
		public Podium GetPodium(string playerType)
		{
			switch (playerType)
			{
				case "P101":
				case "P102":
				case "P103":
					return Ordinary;
				case "P201":
				case "P202":
				case "P203":
					return Bronze;
				case "P301":
				case "P302":
				case "P303":
					return Silver;
				case "P401":
				case "P402":
				case "P403":
					return Gold;
				case "P501":
				case "P502":
				case "P503":
					return Platinum;
				case "P601":
					return God;
			}

			Debug.LogError(string.Format("PlayerType {0} not recognize", playerType));

			return null;
		}

		public Podium SetPodium(string playerType)
		{
            // The base is hidden even for an unknown code, which then leaves nothing visible and
            // returns null.
            Base.SetActive(false);

            // Every tier is hidden here before the matching one is shown.
            Ordinary.gameObject.SetActive(false);
			Bronze.gameObject.SetActive(false);
			Silver.gameObject.SetActive(false);
			Gold.gameObject.SetActive(false);
			Platinum.gameObject.SetActive(false);
			God.gameObject.SetActive(false);

			switch (playerType)
			{
				case "P101":
				case "P102":
				case "P103":
					Ordinary.gameObject.SetActive(true);
					return Ordinary;

				case "P201":
				case "P202":
				case "P203":
                    Bronze.gameObject.SetActive(true);
                    return Bronze;

				case "P301":
				case "P302":
				case "P303":
					Silver.gameObject.SetActive(true);
					return Silver;

				case "P401":
				case "P402":
				case "P403":
					Gold.gameObject.SetActive(true);
					return Gold;

				case "P501":
				case "P502":
				case "P503":
					Platinum.gameObject.SetActive(true);
					return Platinum;
                case "P601":
                    God.gameObject.SetActive(true);
                    return God;
			}

			Debug.LogError(string.Format("PlayerType {0} not recognize", playerType));

			return null;
		}

        /// <summary>
        /// Undoes SetPodium: the base is shown again and every tier is hidden.
        /// </summary>
        public void ResetPodium()
        {
            Base.SetActive(true);

            Ordinary.gameObject.SetActive(false);
            Bronze.gameObject.SetActive(false);
            Silver.gameObject.SetActive(false);
            Gold.gameObject.SetActive(false);
            Platinum.gameObject.SetActive(false);
            God.gameObject.SetActive(false);
        }
	}
}

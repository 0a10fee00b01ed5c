/*
 * Shows a rank badge from rank data that is looked up by MMR value or by level, or passed in. The
 * data sets the tier icon and the optional name and box. It then shows either a Roman tier label
 * with one colored strip or, for special ranks, no label and no strips.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GeneralMMRLogo : MonoBehaviour
	{
		public UISprite RankIcon;
		public UILabel TierLevel;
		public GameObject[] StripObjects;

		[Header("Optional")]
		public UILabel RankName;
		public UISprite RankBox;

		public virtual ConfRankData DisplayMMR (int mmrValue)
		{
			ConfRankData data = BaseInstanceSystem<SystemStatic>.GetInstance().GetRankData(mmrValue);
			DisplayBaseMMR(data);
			return data;
		}

		public virtual void DisplayMMRFromLevel (int mmrLevel)
		{
			ConfRankData data = BaseInstanceSystem<SystemStatic>.GetInstance().GetRankDataFromLevel(mmrLevel);
			DisplayBaseMMR(data);
		}

		public virtual void DisplayRankData (ConfRankData rankData)
		{
			DisplayBaseMMR(rankData);
		}

		protected void DisplayBaseMMR (ConfRankData rankData)
		{
			RankIcon.spriteName = string.Format("icon_rank{0}", rankData.RankTier);

			// RankName and RankBox are optional and are skipped when unassigned.
			if ( RankName != null ) { RankName.text = rankData.RankName.ToUpper(); }
			if ( RankBox != null ) { UtilImage.SetRankedBox(RankBox, rankData.RankTier); }

			if ( rankData.Special )
			{
				TierLevel.gameObject.SetActive(false);
				foreach ( var eachStrip in StripObjects )
				{
					eachStrip.SetActive(false);
				}
			}
			else
			{
				TierLevel.gameObject.SetActive(true);
				TierLevel.text = UtilTextFormat.GetRomanNumber(rankData.TierLevel);

				for ( int stripCount = 0 ; stripCount < StripObjects.Length ; ++stripCount )
				{
					// Only the strip at TierLevel minus 1 shows, colored by RankTier minus 1:
					// TierLevel 2 with RankTier 3 shows StripObjects[1] in RankStripeColor[2].
					if ( stripCount == rankData.TierLevel - 1 )
					{
						StripObjects[stripCount].SetActive(true);

						foreach ( var eachStripSprite in StripObjects[stripCount].GetComponentsInChildren<UISprite>() )
						{
							eachStripSprite.color = UtilColor.GetInstance().RankStripeColor[rankData.RankTier - 1];
						}
					}
					else
					{
						StripObjects[stripCount].SetActive(false);
					}
				}
			}
		}
	}
}

/*
 * Fills one row of the cup schedule. It looks up the cup definition by id for the logo and name,
 * and it shows the start and end times as local hour and minute.
 */
using UnityEngine;

namespace TELVILIO
{
	public class BlockCupTodayItem : MonoBehaviour
	{
		[Header("Item")]
		[SerializeField]
		UITexture _textureLogo;

		[SerializeField]
		UILabel _labelName;

		[SerializeField]
		UILabel _labelTime;

		[SerializeField]
		GameObject _objectFrameFFA;


		public void SetupView(UserCupList userCupList)
		{
			var gameCupData = CollectionCup.GetInstance().GetData(userCupList.CupID);

			UtilImage.SetCupLogo(_textureLogo, gameCupData);

			// Cups of type "FFA" get the extra frame and a fixed display name in place of their
			// own name.
			bool setFFA = gameCupData.Type.Equals("FFA");

			_objectFrameFFA.SetActive(setFFA);

			_labelName.text = !setFFA ? gameCupData.Name : "Free for All";

			string timeStart = UtilTime.GetLocalFormattedTime(userCupList.TimeStart, UtilTime.TimeFormat.HOUR_MINUTE);
			string timeEnd = UtilTime.GetLocalFormattedTime(userCupList.TimeEnd, UtilTime.TimeFormat.HOUR_MINUTE);

			_labelTime.text = string.Format("{0} - {1}", timeStart, timeEnd);
		}
	}
}

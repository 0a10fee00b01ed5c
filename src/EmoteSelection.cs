/*
 * Emote picker panel. It restyles its emote sprites each round for the player's side and shows,
 * hides or toggles their container.
 */
using UnityEngine;

namespace TELVILIO
{
	public class EmoteSelection : MonoBehaviour
	{
		[SerializeField]
		private UISprite[] _emoteSprites;
		[SerializeField]
		private GameObject _container;
		#region RoundUpdate
		public void RoundUpdate()
		{
			var isTerrorist = DataMatchStat.GetInstance().SideVisual == 0;
			for (var i = 0; i < _emoteSprites.Length; i++)
			{
				var sprite = _emoteSprites[i];
				// The array position becomes the emote, so the sprite order must follow the
				// EnumEmote order.
				UtilImage.SetEmote(sprite,isTerrorist,(EnumEmote)i);
			}
		}
		#endregion RoundUpdate

		#region toggle
		public void Show()
		{
			_container.SetActive(true);
		}

		public void Hide()
		{
			_container.SetActive(false);
		}

		public void Toggle()
		{
			_container.SetActive(!_container.activeSelf);
		}
		#endregion toggle
	}
}

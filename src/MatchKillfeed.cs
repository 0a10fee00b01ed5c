/*
 * Drives the match killfeed, a stack of ten rows listing recent kills, plus a queue of special
 * banners such as first blood or multi-kills. PrepareRound must run first each round, since it
 * sets the match reference and creates the kill list, the per-round kill counts and the banner
 * queue. AddKillfeed records each kill as a row entry and counts it per killer. Update redraws the
 * rows, ages them out, and starts the next queued banner only when none is showing. Each banner
 * runs an open animation, a one-frame wait, a close animation and a reset that frees the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TELVILIO
{
	public class MatchKillfeed : MonoBehaviour
	{
		/// <summary>
		/// Vertical spacing between rows in local units, and the seconds each row stays listed.
		/// </summary>
		private const int KillfeedHeight = 42;
		private const float KillfeedTime = 2.0f;

		/// <summary>
		/// Indices into SpecialKillFeedList that choose which banner variant shows.
		/// </summary>
		private const int IdxFirstBloodNoKnife = 0;
		private const int IdxMultiKillNoKnife = 1;
		private const int IdxOtherKnife = 2;
		private const int IdxMultiKillKnife = 3;

		public Transform KillfeedContainer;
		public List<MatchKillfeedItem> NormalKillfeedItemList;
		public List<MatchKillfeedItem> HeadshotKillfeedItemList;
		public List<SpecialKillFeedItem> SpecialKillFeedList;
		
		private Color[] _killfeedColor;
		private List<KillfeedData> _dataList;
		private Dictionary<string, int> _killDict;
		private List<SpecialKillFeedItemData> _queueList;
		/// <summary>
		/// Stays non-null while a banner is opening or closing, which keeps ProcessQueue from
		/// starting a second one.
		/// </summary>
		private SpecialKillFeedItemData _currentKillFeedData;
		private int _currentSpecialIdx;

		private MatchController _match;

		private void Awake()
		{
			// Clones the first row of each list nine times so both lists hold ten rows, with row i
			// at y = -42 * i; row 3 sits at y = -126. Each row has a normal and a headshot variant
			// at the same spot.
			for(int i=1; i<10; i++)
			{

				var killfeedItem = UtilGeneral.InstantiateObject(NormalKillfeedItemList[0].gameObject, KillfeedContainer).GetComponent<MatchKillfeedItem>();
				killfeedItem.transform.localPosition = new Vector3(0, -1 * KillfeedHeight * i, 0);
				killfeedItem.gameObject.SetActive(false);
				NormalKillfeedItemList.Add(killfeedItem);

				var killfeedItemHead = UtilGeneral.InstantiateObject(HeadshotKillfeedItemList[0].gameObject, KillfeedContainer).GetComponent<MatchKillfeedItem>();
				killfeedItemHead.transform.localPosition = new Vector3(0, -1 * KillfeedHeight * i, 0);
				killfeedItemHead.gameObject.SetActive(false);
				HeadshotKillfeedItemList.Add(killfeedItemHead);
			}

			// Indexed by the int value of a team's TeamType: element 0 serves TeamType 0 and
			// element 1 serves TeamType 1.
			_killfeedColor = new Color[2] {new Color32(255, 74, 92, 255), new Color32(39, 204, 255, 255)};
		}

		public void PrepareRound()
		{
			_match = MatchController.Instance;
			_dataList = new List<KillfeedData>();
			// A fresh dictionary each round makes first blood and multi-kill counts restart every
			// round.
			_killDict = new Dictionary<string, int>();
			_queueList = new List<SpecialKillFeedItemData>();

			for(int i=0; i<10; i++)
			{
				NormalKillfeedItemList[i].gameObject.SetActive(false);
				HeadshotKillfeedItemList[i].gameObject.SetActive(false);
			}
		}

		private void Update()
		{
			// _match stays null until PrepareRound runs, so nothing is drawn before then; skip
			// mode draws and queues nothing.
			if(_match == null || _match.SkipMode) return;
			var state = _match.State;

			// Rows keep updating and expiring after the match ends, but new banners start only
			// while running or paused.
			if(state == MatchController.GameState.Running || state == MatchController.GameState.Paused || state == MatchController.GameState.Ended)
			{
				ProcessKillfeed();
			}

			if(state == MatchController.GameState.Running || state == MatchController.GameState.Paused)
			{
				ProcessQueue();
			}
		}

		private void ProcessKillfeed()
		{			
			for(int i=0; i<10; i++)
			{
				if(i < _dataList.Count)
				{
					var data = _dataList[i];
					MatchKillfeedItem killfeedItem;

					// Only one of a row's two variants is visible, chosen by the entry's headshot
					// flag.
					if(data.IsHeadshot)
					{
						NormalKillfeedItemList[i].gameObject.SetActive(false);
						HeadshotKillfeedItemList[i].gameObject.SetActive(true);
						killfeedItem = HeadshotKillfeedItemList[i];
					}else{
						NormalKillfeedItemList[i].gameObject.SetActive(true);
						HeadshotKillfeedItemList[i].gameObject.SetActive(false);
						killfeedItem = NormalKillfeedItemList[i];
					}

					killfeedItem.KillerLabel.text = data.Killer.Stats.PlayerData.Name;
					killfeedItem.KillerLabel.color = _killfeedColor[(int)data.Killer.Team.TeamType];

					killfeedItem.DeathLabel.text = data.Death.Stats.PlayerData.Name;
					killfeedItem.DeathLabel.color = _killfeedColor[(int)data.Death.Team.TeamType];

					killfeedItem.WeaponIcon.ChangeDisplay(data.Weapon);
					// Only entries shown in the ten rows age, so an entry past index 9 keeps its
					// time until older ones expire and it moves up.
					data.TimeCount += Time.deltaTime;
				}else{
					NormalKillfeedItemList[i].gameObject.SetActive(false);
					HeadshotKillfeedItemList[i].gameObject.SetActive(false);
				}
			}

			for(int i=0; i<_dataList.Count; i++)
			{
				if(_dataList[i].TimeCount >= KillfeedTime)
				{
					// Decrementing i rechecks the same index, which now holds the entry that moved
					// down. For example, an entry at 1.99 s that gains 0.02 s reaches 2.01 s and
					// is removed in this pass.
					_dataList.RemoveAt(i--);
				}
			}
		}

		private void ProcessQueue()
		{
			if(_currentKillFeedData == null && _queueList.Count > 0)
			{
				ActivateQueue();
			}
		}

		private void ActivateQueue()
		{
			// The queue is first in, first out.
			_currentKillFeedData = _queueList[0];
			_queueList.RemoveAt(0);

			int idx = -1;
			// Plain knife kills and knife first bloods share one banner. Multi-kills use one
			// banner without a knife and another with a knife, whatever the count.
			switch(_currentKillFeedData.Type)
			{
				case SpecialKillFeedItemData.KillType.FirstBlood:
					idx = IdxFirstBloodNoKnife;
					break;
				case SpecialKillFeedItemData.KillType.KnifeKill:
				case SpecialKillFeedItemData.KillType.FirstBloodKnife:
					idx = IdxOtherKnife;
					break;
				case SpecialKillFeedItemData.KillType.DoubleKill:
				case SpecialKillFeedItemData.KillType.TripleKill:
				case SpecialKillFeedItemData.KillType.QuadKill:
				case SpecialKillFeedItemData.KillType.AceKill:
					idx = IdxMultiKillNoKnife;
					break;
				case SpecialKillFeedItemData.KillType.DoubleKillKnife:
				case SpecialKillFeedItemData.KillType.TripleKillKnife:
				case SpecialKillFeedItemData.KillType.QuadKillKnife:
				case SpecialKillFeedItemData.KillType.AceKillKnife:
					idx = IdxMultiKillKnife;
					break;
			}

			_currentSpecialIdx = idx;
			SpecialKillFeedList[idx].SetData(_currentKillFeedData);
			SpecialKillFeedList[idx].gameObject.SetActive(true);

			var animOpen = ActiveAnimation.Play(SpecialKillFeedList[idx].TransitionAnim, "KillfeedOpen", AnimationOrTween.Direction.Forward);
			// Set replaces any earlier callbacks, so only CloseAnimation runs when the open
			// animation finishes.
			EventDelegate.Set(animOpen.onFinished, CloseAnimation);

			List<MatchPool.Sound> killSounds = new List<MatchPool.Sound>();
			switch(_currentKillFeedData.Type)
			{
				case SpecialKillFeedItemData.KillType.KnifeKill:
					killSounds.Add(MatchPool.Sound.KillKnife);
					break;
				case SpecialKillFeedItemData.KillType.FirstBlood:
				case SpecialKillFeedItemData.KillType.FirstBloodKnife:
					killSounds.Add(MatchPool.Sound.KillFirst);
					break;
				case SpecialKillFeedItemData.KillType.DoubleKill:
				case SpecialKillFeedItemData.KillType.DoubleKillKnife:
					killSounds.Add(MatchPool.Sound.KillDouble);
					break;
				case SpecialKillFeedItemData.KillType.TripleKill:
				case SpecialKillFeedItemData.KillType.TripleKillKnife:
					killSounds.Add(MatchPool.Sound.KillTriple);
					break;
				case SpecialKillFeedItemData.KillType.QuadKill:
				case SpecialKillFeedItemData.KillType.QuadKillKnife:
					killSounds.Add(MatchPool.Sound.KillQuad);
					break;
				case SpecialKillFeedItemData.KillType.AceKill:
				case SpecialKillFeedItemData.KillType.AceKillKnife:
					killSounds.Add(MatchPool.Sound.KillPenta);
					break;
			}
			// Every knife variant except the plain knife kill gets the knife sound as a second
			// sound after the type's own sound.
			switch(_currentKillFeedData.Type)
			{
				case SpecialKillFeedItemData.KillType.FirstBloodKnife:
				case SpecialKillFeedItemData.KillType.DoubleKillKnife:
				case SpecialKillFeedItemData.KillType.TripleKillKnife:
				case SpecialKillFeedItemData.KillType.QuadKillKnife:
				case SpecialKillFeedItemData.KillType.AceKillKnife:
					killSounds.Add(MatchPool.Sound.KillKnife);
					break;
			}

			var match = MatchScreen.GetInstance();
			match.PlaySFX(killSounds[0]);
			match.PlaySFX(MatchPool.Sound.ApplauseShort);
			// The second sound plays 1.8 seconds after the first and is skipped when sound effects
			// are muted.
			if(killSounds.Count > 1 && !match.IsSFXMuted)
			{
				UtilGeneral.RunWithSecondDelay(1.8f, () => { match.PlaySFX(killSounds[1]); });
			}
		}

		private void CloseAnimation()
		{
			StartCoroutine(CoroutineCloseAnimation());
		}

		private IEnumerator CoroutineCloseAnimation()
		{
			// Waits one frame so the close animation starts outside the open animation's finished
			// callback.
			yield return null;
			var animClose = ActiveAnimation.Play(SpecialKillFeedList[_currentSpecialIdx].TransitionAnim, "KillfeedClose", AnimationOrTween.Direction.Forward);
			EventDelegate.Set(animClose.onFinished, ResetCurrentSpecialKillFeed);
		}

		private void ResetCurrentSpecialKillFeed()
		{
			SpecialKillFeedList[_currentSpecialIdx].gameObject.SetActive(false);
			// Clearing this lets ProcessQueue open the next queued banner on a following Update.
			_currentKillFeedData = null;
		}

		public void AddKillfeed(PlayerController killer, PlayerController death, GameWeaponBase weapon, bool isHeadshot)
		{
			KillfeedData data = new KillfeedData();
			data.Killer = killer;
			data.Death = death;
			data.Weapon = weapon;
			data.IsHeadshot = isHeadshot;
			data.TimeCount = 0.0f;

			// In skip mode no row is added, but the kill is still counted below, so the per-round
			// counts and first blood stay current.
			if(_match != null && !_match.SkipMode)
				_dataList.Add(data);

			CheckKillFeedSpecial(killer, death, weapon);
		}

		private void CheckKillFeedSpecial(PlayerController killer, PlayerController death, GameWeaponBase weapon)
		{
			string playerId = killer.Stats.PlayerData.PlayerID;
			bool isKnife = CheckKnifeKill(weapon);
			// A kill is first blood when nobody has a kill recorded yet this round.
			bool isFirstBlood = _killDict.Count == 0;

			if(!_killDict.ContainsKey(playerId))
			{
				_killDict[playerId] = 0;
			}
			// A killer's third kill of the round passes killcount 3 to GetItem; a null result
			// means this kill gets no banner.
			_killDict[playerId] = _killDict[playerId] + 1;

			int killcount = _killDict[playerId];
			var itemData = SpecialKillFeedItemData.GetItem(killer, death, killcount, isKnife, isFirstBlood);

			if(itemData != null && _match != null && !_match.SkipMode) _queueList.Add(itemData);
		}

		private bool CheckKnifeKill(GameWeaponBase weapon)
		{
			bool isKnife = false;
			// Weapon type 6 is the only type treated as a knife.
			if(weapon.WeaponType == 6)
				isKnife = true;

			return isKnife;
		}

		/// <summary>
		/// One killfeed row entry; TimeCount holds the seconds it has been shown.
		/// </summary>
		private class KillfeedData
		{
			public PlayerController Killer;
			public PlayerController Death;
			public GameWeaponBase Weapon;
			public bool IsHeadshot;
			public float TimeCount;
		}
	}
}

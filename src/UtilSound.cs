/*
 * Loads and caches the audio clips for sound effects, background music and ambience, with one enum
 * for each kind. One shared instance, created lazily by GetInstance, holds a dictionary per enum.
 * Each Get method returns the cached clip if its key is present; otherwise it loads the clip from
 * the path its switch gives, stores it and returns it. PlayClip joins lookup to playback by
 * handing the sound-effect clip to the sound manager on MainLoader. Nothing removes entries, so
 * clips stay cached for the life of the instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
	public class UtilSound
	{
		/// <summary>
		/// Each member needs a case in GetAudio's switch; a member without one falls to the default
		/// case, which logs an error and returns null.
		/// </summary>
		public enum SFXType
		{
			BoxOpen,
			GetApparel,
			GetCurrency,
			GetFurniture,
			GetMatchSkin,
			GetWeapon,
			GetCard,
			RevealAllPotential,
			RevealPartial,
			BigEyeShow,
			UseItemInPellano,
            EquipMember,
            EquipTactic,
            EquipWeapon,
            UnequipMember,
            UnequipTactic,
            UnequipWeapon,
            ClosingPopup,
			ButtonPress,
            SkillUpOpening,
            SkillUpAdditionalStat,
            SkillUpFinalStat,
            SkillUpArrow,
            SkillUpExpBar,
			GachaPlayerIntro,
			GachaPlayer,
			GachaPlayerSearching,
			GachaCard,
			GachaReveal,
		}

		public enum BGMType
		{
			GHEditMode,
			Pellano,
            Intro,
			Shop,
			MatchBombPlanted,
			MatchBeforePlanted,
		}

		/// <summary>
		/// GetRandomAmbience casts integers to this enum, so the declared order of members decides
		/// which types it can return; reordering them changes its results.
		/// </summary>
		public enum AmbienceType
		{
			Bus,
			Bird,
			Doggy,
			Cricket,
			Bell,
			Car,
		}

		/// <summary>
		/// Created by the first GetInstance call and shared by every caller after that.
		/// </summary>
		static UtilSound _instance;

		/// <summary>
		/// Each cache is filled on the first request for a key. A key maps to whatever the load
		/// returned, including null.
		/// </summary>
		private Dictionary<SFXType, AudioClip> _audioDict;
		private Dictionary<AmbienceType, AudioClip> _ambienceList;
		private Dictionary<BGMType, AudioClip> _bgmDict;

		/// <summary>
		/// Private, so an instance can only be obtained through GetInstance.
		/// </summary>
		private UtilSound()
		{
			_audioDict = new Dictionary<SFXType, AudioClip>();
			_ambienceList = new Dictionary<AmbienceType, AudioClip>();
			_bgmDict = new Dictionary<BGMType, AudioClip>();
		}

		public static UtilSound GetInstance()
		{
			if(_instance == null)
			{
				_instance = new UtilSound();
			}
			return _instance;
		}

		public AudioClip GetAudio(SFXType sfxType)
		{
			// A stored key is returned without loading again, even when its clip is null, because
			// ContainsKey is true for a null value.
			if (_audioDict.ContainsKey(sfxType))
			{
				return _audioDict[sfxType];
			}

			AudioClip _ac;
			switch(sfxType)
			{
			case SFXType.BoxOpen					: _ac = Resources.Load<AudioClip>("Sound/SFX/reward_box_open"); 					break;
			case SFXType.GetApparel					: _ac = Resources.Load<AudioClip>("Sound/SFX/reward_get_apparel"); 					break;
			case SFXType.GetCurrency				: _ac = Resources.Load<AudioClip>("Sound/SFX/reward_get_currency"); 				break;
			case SFXType.GetFurniture				: _ac = Resources.Load<AudioClip>("Sound/SFX/reward_get_furniture"); 				break;
			case SFXType.GetMatchSkin				: _ac = Resources.Load<AudioClip>("Sound/SFX/reward_get_match_skin"); 				break;
			case SFXType.GetWeapon					: _ac = Resources.Load<AudioClip>("Sound/SFX/reward_get_weapon"); 					break;
			case SFXType.GetCard					: _ac = Resources.Load<AudioClip>("Sound/SFX/gacha_cring2"); 						break;
			case SFXType.RevealAllPotential			: _ac = Resources.Load<AudioClip>("Sound/SFX/see_potential_complete_reveal");		break;
			case SFXType.RevealPartial				: _ac = Resources.Load<AudioClip>("Sound/SFX/see_potential_partial_reveal"); 		break;
			case SFXType.BigEyeShow					: _ac = Resources.Load<AudioClip>("Sound/SFX/see_potential_eye_symbol"); 			break;
			case SFXType.UseItemInPellano			: _ac = Resources.Load<AudioClip>("Sound/SFX/make_item_di_pellano"); 				break;
			case SFXType.EquipMember				: _ac = Resources.Load<AudioClip>("Sound/SFX/equiping_member"); 				    break;
			case SFXType.EquipTactic				: _ac = Resources.Load<AudioClip>("Sound/SFX/equiping_tactic_card"); 				break;
			case SFXType.EquipWeapon				: _ac = Resources.Load<AudioClip>("Sound/SFX/equiping_weapon"); 					break;
            case SFXType.UnequipMember	            : _ac = Resources.Load<AudioClip>("Sound/SFX/unequiping_member"); 					break;
            case SFXType.UnequipTactic				: _ac = Resources.Load<AudioClip>("Sound/SFX/unequiping_tactic_card"); 			break;
            case SFXType.UnequipWeapon				: _ac = Resources.Load<AudioClip>("Sound/SFX/unequiping_weapon"); 					break;
			case SFXType.ClosingPopup				: _ac = Resources.Load<AudioClip>("Sound/SFX/closing_popup"); 						break;
			case SFXType.ButtonPress				: _ac = Resources.Load<AudioClip>("Sound/SFX/button_press_feedback"); 						break;
            // From here on, clips come through UtilGeneral.GetPrefabAsset instead of
            // Resources.Load, with the same path style.
            case SFXType.SkillUpOpening         : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/character_level_up"); break;
            case SFXType.SkillUpAdditionalStat  : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/character_level_up_additional_stats"); break;
            case SFXType.SkillUpFinalStat       : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/character_level_up_final_stats"); break;
            case SFXType.SkillUpArrow       : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/character_level_up_panah"); break;
            case SFXType.SkillUpExpBar       : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/character_level_up_xp_bar"); break;
			// GachaPlayerIntro and GachaPlayer name the same path, as do GetCard and GachaReveal.
			// Each enum member still gets its own cache entry.
			case SFXType.GachaPlayerIntro           : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/gacha_player"); break;
			case SFXType.GachaPlayer                : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/gacha_player"); break;
			case SFXType.GachaPlayerSearching       : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/gacha_player_searching"); break;
			case SFXType.GachaCard         		    : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/gacha_card_start"); break;
			case SFXType.GachaReveal         	    : _ac = UtilGeneral.GetPrefabAsset<AudioClip>("Sound/SFX/gacha_cring2"); break;
			// Reached only by a value outside the declared members, such as a cast integer.
			// Nothing is cached here, so every such call logs again.
			default: Debug.LogError("Sound " + sfxType + "not initialized");     return null;
			}

			// The clip is stored before returning, so the next call for this type takes the early
			// return above.
			_audioDict[sfxType] = _ac;
			return _audioDict[sfxType];
		}

		/// <summary>
		/// Follows the same lookup, cache and default rules as GetAudio, using its own dictionary.
		/// </summary>
		public AudioClip GetAmbience(AmbienceType ambienceType)
		{
			if (_ambienceList.ContainsKey(ambienceType))
			{
				return _ambienceList[ambienceType];
			}

			AudioClip _ac;
			switch(ambienceType)
			{
			case AmbienceType.Bus						: _ac = Resources.Load<AudioClip>("Sound/SFX/ambience_bis"); 					break;
			case AmbienceType.Bird						: _ac = Resources.Load<AudioClip>("Sound/SFX/ambiance_burung"); 				break;
			case AmbienceType.Doggy						: _ac = Resources.Load<AudioClip>("Sound/SFX/ambiance_doggy"); 					break;
			case AmbienceType.Cricket					: _ac = Resources.Load<AudioClip>("Sound/SFX/ambiance_jangkrik"); 				break;
			case AmbienceType.Bell						: _ac = Resources.Load<AudioClip>("Sound/SFX/ambiance_lonceng"); 				break;
			case AmbienceType.Car						: _ac = Resources.Load<AudioClip>("Sound/SFX/ambiance_mobil"); 					break;
			default: Debug.LogError("Sound " + ambienceType + "not initialized");     return null;
			}

			_ambienceList[ambienceType] = _ac;
			return _ambienceList[ambienceType];
		}


		public AudioClip GetRandomAmbience()
		{
			// The integer overload of Random.Range excludes its upper bound, so this yields 0 to
			// 4. The cast maps those to Bus, Bird, Doggy, Cricket or Bell in declaration order.
			int _enumNum = Random.Range(0, 5);
			return GetAmbience((AmbienceType)_enumNum);
		}

		/// <summary>
		/// Same lookup-and-cache pattern for background music, with paths under the BGM folder
		/// rather than SFX.
		/// </summary>
		public AudioClip GetBGM(BGMType bgmType)
		{
			if (_bgmDict.ContainsKey(bgmType))
			{
				return _bgmDict[bgmType];
			}

			AudioClip _ac;
			switch(bgmType)
			{
			case BGMType.Pellano					: _ac = Resources.Load<AudioClip>("Sound/BGM/Esport Saga - Pellano"); 		break;
			case BGMType.GHEditMode					: _ac = Resources.Load<AudioClip>("Sound/BGM/Esport Saga - Edit Mode"); 		break;
			case BGMType.Shop						: _ac = Resources.Load<AudioClip>("Sound/BGM/Esport Saga - Shop"); 				break;
            case BGMType.Intro						: _ac = Resources.Load<AudioClip>("Sound/BGM/Esport Saga - Intro"); 			break;
			case BGMType.MatchBombPlanted			: _ac = Resources.Load<AudioClip>("Sound/BGM/Esport Saga - in_match_loop"); 	break;
			case BGMType.MatchBeforePlanted			: _ac = Resources.Load<AudioClip>("Sound/BGM/Esport Saga - in_match_santai"); 	break;
			default: Debug.LogError("Sound " + bgmType + "not initialized");     return null;
			}

			_bgmDict[bgmType] = _ac;
			return _bgmDict[bgmType];
		}

		public void PlayClip(SFXType sfxType)
		{
			// When GetAudio's default case returns null, that null is still passed to PlaySFX.
			AudioClip _ac = GetAudio(sfxType);
			MainLoader.Instance.SoundManager.PlaySFX(_ac);
		}
	}
}

/*
 * Static helpers that point UI widgets at art: each method turns a game value (a code string,
 * enum, flag, ID or player data) into a sprite name set on a UISprite, or into a resource path
 * whose Texture2D is loaded through UtilGeneral.GetPrefabAsset and set on a UITexture. Most
 * texture setters go through the private SetTexture, which logs a warning and keeps the old
 * texture when nothing is found. A few assign the lookup result directly or use a fallback. The
 * only shared state is the nationality table, built on the first SetFlag call with a non-null
 * code. SetMatchRound and SetReward(UITexture) chain into the other setters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class UtilImage
	{
		/// <summary>
		/// Maps three-letter nationality codes to the case numbers in SetFlag's switch. It stays
		/// null until the first SetFlag call with a non-null code and is then reused.
		/// </summary>
		static Dictionary<string, int> m_nationalityEnum;

		/* Update Widget AspectRatio */
		public static void UpdateAspectRatio(UIWidget widget, float aspectRatio)
		{
			widget.aspectRatio = aspectRatio;
			// Width is kept and height is derived from it, rounded to the nearest int: width 220
			// with ratio 3.18181 gives 220 / 3.18181 ≈ 69.14, so height 69.
			widget.SetDimensions(widget.width, Mathf.RoundToInt(widget.width / aspectRatio));
			widget.SetDirty();
		}

		/* Update Sprite */
		public static void SetCardPack(UISprite icon, string packCode)
		{
			string s = string.Empty;
			switch (packCode)
			{
				case "Regular": s = "icon_cardpack2"; break;
				case "Steel": s = "icon_cardpack1"; break;
				case "Gold": s = "icon_cardpack3"; break;
				case "Diamond": s = "icon_cardpack4"; break;
			}
			// Unknown pack codes, including null, match no case, so s stays empty and the sprite
			// name is cleared.
			icon.spriteName = s;
		}

		/// <summary>
		/// Shows one icon per favourite weapon, in list order, and hides the rest. With 3 icons and
		/// 2 weapons, icons 0 and 1 show and icon 2 is hidden. Weapons beyond the icon count are
		/// ignored.
		/// </summary>
		public static void SetFavoriteWeapon(TacticWeaponIconDisplay[] icons, List<int> favWeapons)
		{
			for (int i = 0; i < icons.Length; i++)
			{
				if (i < favWeapons.Count)
				{
					icons[i].gameObject.SetActive(true);
					icons[i].ChangeDisplay(favWeapons[i]);
				}
				else
				{
					icons[i].gameObject.SetActive(false);
				}
			}
		}

		public static void SetReward(UISprite sprite, string rewardType)
		{
			string s = string.Empty;
			switch (rewardType)
			{
				case "GCash": s = "icon_cash"; break;
				case "Gems": s = "icon_gem"; break;
				case "BCoins": s = "icon_credit"; break;
				case "Exp": s = "icon_allxp"; break;
				case "TeamExp": s = "icon_teamxp"; break;
			}
			// Unknown types give an empty sprite name. The HD variant below has cases only for the
			// three currencies, so Exp and TeamExp clear the sprite there.
			sprite.spriteName = s;
		}

		public static void SetRewardHD(UISprite sprite, string rewardType)
		{
			string s = string.Empty;
			switch (rewardType)
			{
				case "GCash": s = "icon_cash2"; break;
				case "Gems": s = "icon_gem2"; break;
				case "BCoins": s = "icon_gold2"; break;
			}
			sprite.spriteName = s;
		}

		#region Texture2D
		public static void SetTicketInfo(UITexture texture, string ticketID)
		{
			string path = string.Format("2D Assets/Tickets/info_{0}", ticketID);
			SetTexture(texture, path);
		}

		public static void SetTicketIcon(UITexture texture, string ticketID)
		{
			string path = string.Format("2D Assets/Tickets/{0}", ticketID);
			SetTexture(texture, path);
		}

		public static void SetBundleIcon(UITexture texture, string bundleID)
		{
			string path = string.Format("2D Assets/Shop/{0}", bundleID);
			SetTexture(texture, path);
		}

		public static void SetBundleBanner(UITexture texture, string bundleID)
		{
			string path = string.Format("2D Assets/Shop/{0}_banner", bundleID);
			SetTexture(texture, path);
		}

		/// <summary>
		/// A null or empty cupID returns without touching the texture. Otherwise the cup record is
		/// looked up and its Logo names the asset.
		/// </summary>
		public static void SetCupLogo(UITexture texture, string cupID)
		{
			if (!string.IsNullOrEmpty(cupID))
			{
				var gameCup = CollectionCup.GetInstance().GetData(cupID);
				SetCupLogo(texture, gameCup);
			}
		}

		public static void SetCupLogo(UITexture texture, GameCup gameCup)
		{
			string path = string.Format("2D Assets/Cup/{0}", gameCup.Logo);
			var sprite = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			// The lookup result is assigned without SetTexture's null check, so a missing logo
			// replaces the current texture and nothing is logged.
			texture.mainTexture = sprite;
		}

		public static void SetCupChecklist(UISprite checklist, bool isWin)
		{
			checklist.spriteName = isWin ? "icon_checklist" : "icon_x";
		}

		public static void SetCupProgressIcon(UISprite icon, bool isWin)
		{
			icon.spriteName = isWin ? "icon_cup2" : "icon_cup3";
		}

		public static void SetCurrencyIcon(UISprite sprite, EnumCurrency enumCurrency)
		{
			// Currencies without a case keep the previous sprite name, whereas SetReward clears it
			// for unknown types.
			switch (enumCurrency)
			{
				case EnumCurrency.GCash: sprite.spriteName = "icon_cash"; break;
				case EnumCurrency.BCoins: sprite.spriteName = "icon_credit"; break;
				case EnumCurrency.Gems: sprite.spriteName = "icon_gem"; break;
			}
		}

		/// <summary>
		/// Both overloads use the name box_rank followed by the tier, so tier 3 gives box_rank3.
		/// This one picks it from the sprite's atlas, and the UITexture overload loads it from 2D
		/// Assets/Reward Box.
		/// </summary>
		public static void SetRankedBox(UISprite sprite, int rankTier)
        {
			sprite.spriteName = string.Format("box_rank{0}", rankTier);
		}

		public static void SetRankedBox(UITexture texture, int rankTier)
        {
			string path = string.Format("2D Assets/Reward Box/box_rank{0}", rankTier);
			SetTexture(texture, path);
		}

		/// <summary>
		/// Names starting with icon_mission are used as given. The four listed team codes become
		/// icon_team_ plus the code, so LOG00002 gives icon_team_LOG00002, and any other value
		/// falls back to icon_team_logo.
		/// </summary>
		public static void SetLogo(UISprite sprite, string logo)
		{
			string spriteName = string.Empty;
			if (logo.StartsWith("icon_mission"))
            {
				spriteName = logo;
			}
			else
            {
				switch (logo)
                {
					case "LOG00001":
					case "LOG00002":
					case "LOG00003":
					case "LOG00004":
						spriteName = string.Format("icon_team_{0}", logo);
						break;
                    default:
						spriteName = "icon_team_logo";
						break;

                }
            }
			sprite.spriteName = spriteName;
		}

		/// <summary>
		/// Looks the code up in the table, then maps the number to a flag sprite, e.g. ESP → 27 →
		/// flags_spain. The lookup is exact and case-sensitive, so esp is unknown. Null or unknown
		/// codes log an error and leave the sprite name empty.
		/// </summary>
		public static void SetFlag(UISprite sprite, string nationality)
		{
			var flag = string.Empty;
			if (nationality != null)
			{
				if (m_nationalityEnum == null)
				{
					// The keys and numbers here must stay in step with the switch cases below. A
					// code added here without a matching case gives an empty flag and logs no
					// error.
					m_nationalityEnum = new Dictionary<string, int>(){
						{"ARG", 0},
						{"AUS", 1},
						{"BRA", 2},
						{"BGR", 3},
						{"CAN", 4},
						{"CHN", 5},
						{"DNK", 6},
						{"FIN", 7},
						{"FRA", 8},
						{"DEU", 9},
						{"IDN", 10},
						{"ITA", 11},
						{"JPN", 12},
						{"JOR", 13},
						{"KAZ", 14},
						{"MYS", 15},
						{"MEX", 16},
						{"NLD", 17},
						{"NGA", 18},
						{"PHL", 19},
						{"POL", 20},
						{"PRT", 21},
						{"RUS", 22},
						{"SGP", 23},
						{"SVK", 24},
						{"ZAF", 25},
						{"KOR", 26},
						{"ESP", 27},
						{"SWE", 28},
						{"CHE", 29},
						{"TWN", 30},
						{"THA", 31},
						{"TUR", 32},
						{"UKR", 33},
						{"UAE", 34},
						{"GBR", 35},
						{"USA", 36},
						{"VNM", 37}
					};
				}
				int value;
				if (m_nationalityEnum.TryGetValue(nationality, out value))
				{
					switch (value)
					{
						case 0:
							flag = "flags_argentina";
							break;
						case 1:
							flag = "flags_australia";
							break;
						case 2:
							flag = "flags_brazil";
							break;
						case 3:
							flag = "flags_bulgaria";
							break;
						case 4:
							flag = "flags_canada";
							break;
						case 5:
							flag = "flags_china";
							break;
						case 6:
							flag = "flags_denmark";
							break;
						case 7:
							flag = "flags_finland";
							break;
						case 8:
							flag = "flags_france";
							break;
						case 9:
							flag = "flags_germany";
							break;
						case 10:
							flag = "flags_indonesia";
							break;
						case 11:
							flag = "flags_italy";
							break;
						case 12:
							flag = "flags_japan";
							break;
						case 13:
							flag = "flags_jordan";
							break;
						case 14:
							flag = "flags_kazakhstan";
							break;
						case 15:
							flag = "flags_malaysia";
							break;
						case 16:
							flag = "flags_mexico";
							break;
						case 17:
							flag = "flags_netherlands";
							break;
						case 18:
							flag = "flags_nigeria";
							break;
						case 19:
							flag = "flags_philippines";
							break;
						case 20:
							flag = "flags_poland";
							break;
						case 21:
							flag = "flags_portugal";
							break;
						case 22:
							flag = "flags_russia";
							break;
						case 23:
							flag = "flags_singapore";
							break;
						case 24:
							flag = "flags_slovakia";
							break;
						case 25:
							flag = "flags_southafrica";
							break;
						case 26:
							flag = "flags_southkorea";
							break;
						case 27:
							flag = "flags_spain";
							break;
						case 28:
							flag = "flags_sweden";
							break;
						case 29:
							flag = "flags_switzerland";
							break;
						case 30:
							flag = "flags_taiwan";
							break;
						case 31:
							flag = "flags_thailand";
							break;
						case 32:
							flag = "flags_turkey";
							break;
						case 33:
							flag = "flags_ukraine";
							break;
						case 34:
							flag = "flags_unitedarabemirates";
							break;
						case 35:
							flag = "flags_unitedkingdom";
							break;
						case 36:
							flag = "flags_usa";
							break;
						case 37:
							flag = "flags_vietnam";
							break;
					}
				}
				else
				{
					Debug.LogErrorFormat("Unknown Nationality [{0}]", nationality);
				}
			}
			else
			{
				Debug.LogErrorFormat("Unknown Nationality [{0}]", nationality);
			}
			sprite.spriteName = flag;
		}

		public static void SetChestSprite(string chestID, UISprite sprite)
		{
			// The sprite name is chest_ followed by the ID exactly as given.
			string spriteName = string.Format("chest_{0}", chestID);
			sprite.spriteName = spriteName;
		}

		public static void SetRankedChestSprite(string chestIcon, UISprite sprite)
		{
			// Replace changes every occurrence of icon_, so icon_winrank becomes chest_winrank. A
			// name without icon_ passes through unchanged.
			sprite.spriteName = chestIcon.Replace("icon_", "chest_");
		}
        /// <summary>
        /// BOX10001 and CR0001 share the booster crate, and BOX10002 gives icon_joycrate. Any other
        /// code leaves type empty and yields icon_crate.
        /// </summary>
        public static void SetSessionBoxSprite(string boxType, UISprite sprite)
        {
			var type = string.Empty;
			switch (boxType)
			{
				case "BOX10001":
				case "CR0001":
					type = "booster";
					break;
				case "BOX10002":
					type = "joy";
					break;
				case "BOX10003":
					type = "loot";
					break;
				default:
					type = string.Empty;
					break;
			}
			sprite.spriteName = string.Format("icon_{0}crate", type);
		}

		/// <summary>
		/// The rarity class is lowercased, so Epic gives block_epic. Null or empty gives
		/// block_frame_hollow2.
		/// </summary>
		public static void SetPlayerTopFrame(string rarityClass, UISprite sprite)
		{
			var spriteName = string.Empty;
			if (!string.IsNullOrEmpty(rarityClass))
                spriteName = rarityClass.ToLower();
            else
				spriteName = "frame_hollow2";
            sprite.spriteName = string.Format("block_{0}", spriteName);
		}

		public static void SetBackgroundCardMatch(bool isTero, UISprite sprite)
        {
			var spriteName = isTero ? "icon_card_t" : "icon_card_ct";
			sprite.spriteName = spriteName;
		}

		public static void SetGender(UISprite sprite, bool isMale)
		{
			sprite.spriteName = isMale ? "icon_male" : "icon_female";
		}

		/// <summary>
		/// Shared loader for most texture setters. When the asset is found it replaces mainTexture;
		/// otherwise it logs the path as a warning and keeps whatever texture was shown before.
		/// </summary>
		private static void SetTexture(UITexture texture, string path)
		{
			var prefab = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			if(prefab != null)
            {
				texture.mainTexture = prefab;
			}
			else
            {
				Debug.LogWarningFormat("Texture [{0}] Not Found", path);
            }
		}

		public static void SetTicketTexture(UITexture texture, string ticketID)
		{
			// Builds the same path as SetTicketIcon.
			var path = string.Format("2D Assets/Tickets/{0}", ticketID);
			SetTexture(texture, path);
		}

		/// <summary>
		/// Ranked and Cup share the league header art and colors, and Mission has its own. Any
		/// other match type leaves both textures and colors unchanged.
		/// </summary>
		public static void SetMatchHeader(UITexture left, UITexture right, MatchRoomManager.MatchType matchType)
        {
			switch (matchType)
			{
				case MatchRoomManager.MatchType.Ranked:
				case MatchRoomManager.MatchType.Cup:
					SetTexture(left, "2D Assets/General/league_header1");
					SetTexture(right, "2D Assets/General/league_header2");
					left.color = new Color32(195, 56, 255, 255);
					right.color = new Color32(255, 84, 0, 255);
					break;
				case MatchRoomManager.MatchType.Mission:
					SetTexture(left, "2D Assets/General/mission_header1");
					SetTexture(right, "2D Assets/General/mission_header2");
					left.color = new Color32(255, 0, 195, 255);
					right.color = new Color32(255, 176, 0, 255);
					break;
			}
		}

		/// <summary>
		/// Sets the header first, then sizes the logo widget before loading its art: league and
		/// mission logos use ratio 3.18181, cup logos 1.691729. For Cup the logo comes from
		/// MatchRoomManager.ActiveCupID; if that is empty, the logo is resized but its texture is
		/// left as it was.
		/// </summary>
		public static void SetMatchRound(UITexture left, UITexture right, UITexture logo, MatchRoomManager.MatchType matchType)
		{
			SetMatchHeader(left, right, matchType);
			switch (matchType)
            {
				case MatchRoomManager.MatchType.Ranked:
					UpdateAspectRatio(logo, 3.18181f);
					SetTexture(logo, "2D Assets/General/league_logo");
					break;
				case MatchRoomManager.MatchType.Mission:
					UpdateAspectRatio(logo, 3.18181f);
					SetTexture(logo, "2D Assets/General/mission_logo");
					break;
				case MatchRoomManager.MatchType.Cup:
					UpdateAspectRatio(logo, 1.691729f);
					SetCupLogo(logo, MatchRoomManager.ActiveCupID);
					break;
			}
		}

		/// <summary>
		/// Dispatches on the reward type, with extraID naming the costume, card, skin or weapon.
		/// Currency types have no case here and leave the texture unchanged; the UISprite overload
		/// has cases for them.
		/// </summary>
		public static void SetReward(UITexture texture, string rewardType, string extraID)
        {
			switch (rewardType)
			{
				case "GHCostume":
					SetGHCostume(texture, extraID);
					break;
				case "TacticCard":
					SetCardThumbnail(texture, extraID);
					break;
				case "MatchSkin":
					SetMatchCostume(texture, extraID);
					break;
				case "Weapon":
					// The weapon record is fetched by ID, and SetWeapon then reads its ModelID to
					// build the asset path.
					GameWeaponBase weapon = CollectionWeapons.GetInstance().GetData(extraID);
					SetWeapon(texture, weapon);
					break;
			}
		}

		public static void SetMissionWorld(UITexture texture, string worldID)
        {
			string path = string.Format("2D Assets/Mission/{0}", worldID);
			SetTexture(texture, path);
		}

		public static void SetMap(UITexture texture, string map)
        {
			string path = string.Format("2D Assets/Texture/{0}", map);
			SetTexture(texture, path);
		}

        /// <summary>
        /// Unlike SetTexture, a missing card image falls back to the Dummy card art, and
        /// mainTexture is always assigned, so the previous card is always replaced.
        /// </summary>
        public static void SetCard(UITexture texture, string cardID)
        {
            string path = string.Format("2D Assets/Tactic Card/{0}", cardID);
            Texture2D sprite = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			if(sprite == null)
            {
				sprite = UtilGeneral.GetPrefabAsset<Texture2D>("2D Assets/Tactic Card/Dummy");
			}
            texture.mainTexture = sprite;
        }

		public static void SetCardThumbnail(UITexture texture, string cardID)
        {
			string path = string.Format("2D Assets/Tactic Card/Icons/{0}", cardID);
			SetTexture(texture, path);
		}

		public static void SetPlayerAvatar(UITexture texture, BasePlayerData playerData)
		{
			var pellano = playerData.PellaNo.Avatar;
			// A male player with FaceType 3, SkinColor 2, HairType 12 and HairColor 5 gives 2D
			// Assets/Frame/M_003_2_012_5. Face and hair type are padded to three digits; the
			// colors are not.
			var path = string.Format("2D Assets/Frame/{0}_{1:000}_{2}_{3:000}_{4}", playerData.Gender ? "M" : "F", pellano.FaceType, pellano.SkinColor, pellano.HairType, pellano.HairColor);
			texture.mainTexture = UtilGeneral.GetPrefabAsset<Texture2D>(path);
        }

		public static void SetFurniture(UITexture texture, string furnitureID)
        {
			// The lookup result is assigned directly, with no fallback or warning.
			string path = string.Format("2D Assets/Furniture/{0}", furnitureID);
			Texture2D sprite = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			texture.mainTexture = sprite;
		}

		public static void SetWeapon(UITexture texture, GameWeaponBase weapon)
        {
			// ModelID, not the weapon's ID, names the asset. When none is found, the old texture
			// stays and nothing is logged.
			string path = string.Format("2D Assets/Weapon/{0}", weapon.ModelID);
			Texture2D sprite = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			if (sprite != null)
			{
				texture.mainTexture = sprite;
			}
		}

		/// <summary>
		/// Picks a folder by costume slot, and both match sides share 2D Assets/Costume. For a type
		/// without a case the format string stays empty, so the path is empty too.
		/// </summary>
		public static void SetCostume(UITexture texture, EnumCostume costumeType, string costumeID)
        {
			string textureFolder = string.Empty;
			switch (costumeType)
			{
				case EnumCostume.PellanoHead:
					textureFolder = "2D Assets/Player/Head/{0}";
					break;
				case EnumCostume.PellanoTorso:
					textureFolder = "2D Assets/Player/Shirt/{0}";
					break;
				case EnumCostume.PellanoBottom:
					textureFolder = "2D Assets/Player/Short/{0}";
					break;
				case EnumCostume.PellanoFootwear:
					textureFolder = "2D Assets/Player/Shoes/{0}";
					break;
				case EnumCostume.MatchCT:
				case EnumCostume.MatchTero:
					textureFolder = "2D Assets/Costume/{0}";
					break;
				default:
					break;
			}
			string path = string.Format(textureFolder, costumeID);
			Texture2D sprite = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			texture.mainTexture = sprite;
		}

		public static void SetMatchCostume(UITexture texture, string costumeID)
        {
			string path = string.Format("2D Assets/Costume/{0}", costumeID);
			Texture2D sprite = UtilGeneral.GetPrefabAsset<Texture2D>(path);
			texture.mainTexture = sprite;
		}

		/// <summary>
		/// The costume record's Type decides the slot: 1 head, 2 torso, 3 bottom, 4 footwear. Any
		/// other value is treated as head.
		/// </summary>
		public static void SetGHCostume(UITexture texture, string costumeID)
        {
			var data = CollectionPellanoCostumes.GetInstance().GetData(costumeID);
			EnumCostume costumeType;
			switch (data.Type)
			{
				case 1: costumeType = EnumCostume.PellanoHead; break;
				case 2: costumeType = EnumCostume.PellanoTorso; break;
				case 3: costumeType = EnumCostume.PellanoBottom; break;
				case 4: costumeType = EnumCostume.PellanoFootwear; break;
				default: costumeType = EnumCostume.PellanoHead; break;
			}
			SetCostume(texture, costumeType, costumeID);
		}

		public static void SetIconSkinCard(UISprite sprite, EnumCostume type)
        {
			// Costume types without a case keep the previous sprite name.
			switch (type)
			{
				case EnumCostume.PellanoHead: sprite.spriteName = "icon_head"; break;
				case EnumCostume.PellanoTorso: sprite.spriteName = "icon_torso"; break;
				case EnumCostume.PellanoBottom: sprite.spriteName = "icon_bottom"; break;
				case EnumCostume.PellanoFootwear: sprite.spriteName = "icon_footwear"; break;
				case EnumCostume.MatchCT: sprite.spriteName = "icon_ct"; break;
				case EnumCostume.MatchTero: sprite.spriteName = "icon_tr"; break;
			}
		}

		/// <summary>
		/// Type 1 shows the team icon built from iconLogo, so LOG00001 gives icon_team_LOG00001.
		/// Types 2 and 3 show the CT and Tero views, and other values only log an error and leave
		/// the button as it was.
		/// </summary>
		public static void SetToggleCostumeTactic(ButtonToggle button, int costumeType, string iconLogo)
        {
			switch (costumeType)
			{
				case 1: button.Display("Main Players", "icon_team_" + iconLogo); break;
				case 2: button.Display("CT View", "icon_ct"); break;
				case 3: button.Display("Tero View", "icon_tr"); break;
				default: Debug.LogError(string.Format("Costume type [{0}] not recognize.", costumeType)); break;
			}
		}

		public static void SetIconRole(bool isTerrorist, UISprite sprite)
		{
			sprite.spriteName = isTerrorist ? "icon_tr" : "icon_ct";
		}

		public static void SetAttributeIcon(UISprite icon, string attributeType)
		{
			// ConstAttribute supplies the display name, which is lowercased: if it returns Aim,
			// the sprite is icon_aim.
			string attributeName = ConstAttribute.GetAttrName(attributeType);
			icon.spriteName = string.Format("icon_{0}", attributeName.ToLower());
		}

		public static void SetHighlightIcon(UISprite icon, DataMatchStat.HighlightType highlightType)
        {
			string iconType = string.Empty;
			switch(highlightType)
            {
				case DataMatchStat.HighlightType.MVP: iconType = "icon_result_mvp"; break;
				case DataMatchStat.HighlightType.JTR: iconType = "icon_result_fragger"; break;
				case DataMatchStat.HighlightType.SDK: iconType = "icon_result_buddy"; break;
				case DataMatchStat.HighlightType.ATM: iconType = "icon_result_feeder"; break;
			}
			// Highlight types without a case clear the sprite name.
			icon.spriteName = iconType;
		}

		public static void SetEmote(UISprite sprite, bool isTerorrist, EnumEmote emote)
        {
			// The name is E, then T or C for the side, then the emote's enum value plus one,
			// padded to three digits. Value 0 on the CT side gives EC001, and value 11 on the T
			// side gives ET012.
			string spriteName = string.Format("E{0}{1:000}", isTerorrist ? "T" : "C", ((int) emote) + 1);
			sprite.spriteName = spriteName;
		}

		public static void SetFeatureUnlockTexture(UITexture texture, int level)
        {
			// Level 5 loads 2D Assets/Feature Unlocks/level_5.
			string path = "2D Assets/Feature Unlocks/level_" + level;
			SetTexture(texture, path);
		}
        #endregion
    }
}

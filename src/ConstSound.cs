/*
 * Audio clip paths: sound effects under "Sound/SFX/" and background music under "Sound/BGM/",
 * grouped by regions for rewards, UI and music. The paths are exact asset names, including
 * non-English words and spaces, and must not be renamed in the code alone.
 */
namespace TELVILIO
{
    public class ConstSound
    {
        #region Reward/Sound

        public const string BoxOpen = "Sound/SFX/reward_box_open";
        public const string GetApparel = "Sound/SFX/reward_get_apparel";
        public const string GetCurrency = "Sound/SFX/reward_get_currency";
        public const string GetFurniture = "Sound/SFX/reward_get_furniture";
        public const string GetMatchSkin = "Sound/SFX/reward_get_match_skin";
        public const string GetWeapon = "Sound/SFX/reward_get_weapon";
        /// <summary>
        /// GetCard and GachaShow point to the same clip, "gacha_cring2", so changing the asset
        /// affects both.
        /// </summary>
        public const string GetCard = "Sound/SFX/gacha_cring2";

        #endregion

        #region UI/Sound

        /// <summary>
        /// Clips for the potential reveal sequence: full reveal, partial reveal and the eye symbol.
        /// </summary>
        public const string RevealAllPotential = "Sound/SFX/see_potential_complete_reveal";
        public const string RevealPartial = "Sound/SFX/see_potential_partial_reveal";
        public const string BigEyeShow = "Sound/SFX/see_potential_eye_symbol";

        public const string UseItemInPellano = "Sound/SFX/make_item_di_pellano";


        // Equipping/Unequipping Sound
        public const string EquipMember = "Sound/SFX/equiping_member";
        /// <summary>
        /// Equip and unequip clips come in matching pairs for members, tactic cards and weapons.
        /// </summary>
        public const string EquipTactic = "Sound/SFX/equiping_tactic_card";
        public const string EquipWeapon = "Sound/SFX/equiping_weapon";
        public const string UnequipMember = "Sound/SFX/unequiping_member";
        public const string UnequipTactic = "Sound/SFX/unequiping_tactic_card";
        public const string UnequipWeapon = "Sound/SFX/unequiping_weapon";


        /// <summary>
        /// Generic UI feedback clips.
        /// </summary>
        public const string ClosingPopup = "Sound/SFX/closing_popup";
        public const string ButtonPress = "Sound/SFX/button_press_feedback";

        /// <summary>
        /// Ambience clips; the asset names keep their own spelling, such as "ambience_bis" next to
        /// "ambiance_burung".
        /// </summary>
        public const string AmbienceBus = "Sound/SFX/ambience_bis";
        public const string AmbienceBird = "Sound/SFX/ambiance_burung";
        public const string AmbienceDoggy = "Sound/SFX/ambiance_doggy";
        public const string AmbienceCricket = "Sound/SFX/ambiance_jangkrik";
        public const string AmbienceBell = "Sound/SFX/ambiance_lonceng";
        public const string AmbienceCar = "Sound/SFX/ambiance_mobil";

        /// <summary>
        /// Level-up sequence clips: opening, stats, arrow and XP bar.
        /// </summary>
        public const string SkillUpOpening = "Sound/SFX/character_level_up";
        public const string SkillUpAdditionalStat = "Sound/SFX/character_level_up_additional_stats";
        public const string SkillUpFinalStat = "Sound/SFX/character_level_up_final_stats";
        public const string SkillUpArrow = "Sound/SFX/character_level_up_panah";
        public const string SkillUpExpBar = "Sound/SFX/character_level_up_xp_bar";

        /// <summary>
        /// Gacha clips; the trailing comments on the next two lines repeat the constant names.
        /// </summary>
        public const string GachaPlayer = "Sound/SFX/gacha_player";
        public const string GachaPlayerIntro = "Sound/SFX/gacha_player_start"; //GachaPlayerIntro
        public const string GachaPlayerSearching = "Sound/SFX/gacha_player_searching"; //GachaPlayerSearching
        public const string GachaShow = "Sound/SFX/gacha_cring2";
        public const string GachaCardIntro = "Sound/SFX/gacha_card_start";

        #endregion

        #region UI/BGM

        /// <summary>
        /// Music paths include spaces and " - ", so they must be copied exactly.
        /// </summary>
        public const string BGMGHEditMode = "Sound/BGM/Esport Saga - Edit Mode";
        public const string BGMPellano = "Sound/BGM/Esport Saga - Pellano";
        public const string BGMIntro = "Sound/BGM/Esport Saga - Intro";
        public const string BGMShop = "Sound/BGM/Esport Saga - Shop";
        /// <summary>
        /// Two match loops, told apart by the bomb state in their constant names.
        /// </summary>
        public const string BGMMatchAfterBomb = "Sound/BGM/Esport Saga - in_match_loop";
        public const string BGMMatchBeforeBomb = "Sound/BGM/Esport Saga - in_match_santai";

        #endregion



    }
}

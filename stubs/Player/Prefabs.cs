// Stands in for the Unity player's prefab assets under Resources: each popup prefab that the game
// shows through BaseScreen.ShowPopup(path), and each display prefab that it copies, is a GameObject
// holding that component (the stand-in fills its serialized fields with blank placeholders when it
// is made); a model whose parts the code reaches by child index holds that many empty children.
using System;
using System.Collections.Generic;
using System.Linq;
using TELVILIO;
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        /// <summary>Registers the popup prefabs by their Resources path.</summary>
        public static void Register()
        {
            Popup<PopupAchievements>("Prefab UI/Popup Achievements");
            Popup<PopupBuySkin>("Prefab UI/Popup Buy Skin");
            Popup<PopupBuyWeapon>("Prefab UI/Popup Buy Weapon");
            Popup<GeneralPopUpConfirmation>("Prefab UI/Popup Confirmation");
            Popup<GeneralPopUpConfirmation>("Prefab UI/Popup Information");
            Popup<GeneralPopUpConfirmation>("Prefab UI/Popup Unlock Potential");
            Popup<ChartAttrDisplay>("Prefab UI/Chart Triangle");
            Popup<PopupCup>("Prefab UI/Popup Cup");
            Popup<PopupCupGallery>("Prefab UI/Popup Cup Gallery");
            Popup<PopupCupLiveAnimation>("Prefab UI/Popup Cup Live Animation");
            Popup<PopupCupResult>("Prefab UI/Popup Cup Result");
            Popup<PopupCupToday>("Prefab UI/Popup Cup Today");
            Popup<PopupCupTree>("Prefab UI/Popup Cup Tree");
            Popup<PopupCurrentReward>("Prefab UI/Popup Current Reward");
            Popup<PopupClaimDailyRewards>("Prefab UI/Popup Daily Reward");
            Popup<PopUpFifteenClaimDailyRewards>("Prefab UI/Popup 15 Days");
            Popup<PopupDismiss>("Prefab UI/Popup Dismiss");
            Popup<PopupGetItem>("Prefab UI/Popup Get Item");
            Popup<PopupGetRewardBox>("Prefab UI/Popup Get RewardBox");
            Popup<PopupSettings>("Prefab UI/Popup Graphic Options");
            Popup<PopupLevelUpCard>("Prefab UI/Popup LevelUp Card");
            Popup<PopupMatchHistory>("Prefab UI/Popup Match History");
            Popup<PopupNews>("Prefab UI/Popup News");
            Popup<PopupOpenBox>("Prefab UI/Popup Open Rewardbox");
            Popup<PopupTeamSetup>("Prefab UI/Popup Opponent Team Details");
            Popup<PopupPellanoMilestone>("Prefab UI/Popup Pellano Milestone");
            Popup<PopupPellanoUnlockables>("Prefab UI/Popup Pellano Unlocks");
            Popup<PopupProfileController>("Prefab UI/Popup Profiles");
            Popup<PopupRankFluctuation>("Prefab UI/Popup Rank Fluctuation");
            Popup<PopupRankRewardUpgrade>("Prefab UI/Popup Rank Reward Upgrade");
            Popup<PopupEndSeason>("Prefab UI/Popup Rank Season End");
            Popup<PopupRankedPlay>("Prefab UI/Popup Ranked Play");
            Popup<PopupRankedPlayRules>("Prefab UI/Popup Ranked Play Rules");
            Popup<PopupRevealPotential>("Prefab UI/Popup Reveal Potential");
            Popup<PopupSellInformation>("Prefab UI/Popup Sell Information");
            Popup<PopupSellSkin>("Prefab UI/Popup Sell Skin");
            Popup<PopupSellWeapon>("Prefab UI/Popup Sell Weapon");
            Popup<PopupSkillUp>("Prefab UI/Popup Skill UP!");
            Popup<MissionStageClear>("Prefab UI/Popup Stage Clear");
            Popup<PopupTeam>("Prefab UI/Popup Team Profile");
            Popup<PopupTeamSetup>("Prefab UI/Popup Team Setup");
            Popup<PopupTrainingConfirmation>("Prefab UI/Popup Training Confirmation");
            Popup<PopupTrainingResult>("Prefab UI/Popup Training Result");
            Popup<PopupUnlockBox>("Prefab UI/Popup Unlock Rewardbox");
            Popup<PopupWeaponExpireWarning>("Prefab UI/Popup Weapon Expire Warning");
            Popup<PopupWeaponExpired>("Prefab UI/Popup Weapon Expired");
            Popup<Tooltip>("Prefab UI/Tooltip");
            Popup<TooltipCard>("Prefab UI/Tooltip Card");
            Popup<PopupDebug>("Prefab UI/UI Debug");

            // The display prefabs that the code copies and then reads its component from.
            Popup<DisplayCard>("Prefab UI/Display/Display Card");
            Popup<DisplayWeapon>("Prefab UI/Display/Display Weapon");
            Popup<ItemCardUI>("Prefab UI/Item Card UI");
            Popup<PlayerFrameDisplay>("Prefab UI/Player Frame");
            Popup<GHFigureContainer>("Prefab 3D/Figure Container");
            Popup<MatchSkinContainer>("Prefab 3D/Match Skin Container");
            Popup<ModelSkinContainer>("Prefab 3D/Model Skin Container");

            EngineLoop.RegisterResource("Prefab 3D/Match Pool", MatchPoolPrefab);

            // The tutorial's groups, which TutorialMainUI adds by their code: the entries a user taps
            // through, one each, or as many as the code reads. Group 3's seventh names the team's
            // members; group 10, a popup, registers the team; group 11 then shows it.
            foreach (string code in new[] { "1", "2", "5", "7", "7b", "8", "8b", "9", "12", "12b", "12c", "12d", "12e",
                "13", "13b", "14", "15", "15b", "15b2", "15d", "15e", "15f", "15h", "16", "16b", "16c", "16d",
                "17", "17a", "17b", "17c", "17d", "18", "18b", "19", "19a", "19b", "19c", "20", "20c", "21" })
            {
                Tutorial<BaseTutorialSequence>(code);
            }
            Tutorial<CustomLabelTutorial>("3", 7);
            Tutorial<RegisterTutorialSequence>("10", 1, true);
            Tutorial<TeamFormTutorialSequence>("11");

            // The Pellano wall and corner pieces: the room tiles switch their parts on and off by index.
            Parts("3D Assets/Pellano/Walls/GH_Wall_00", 8);
            Parts("3D Assets/Pellano/Walls/GH_Corner_Middle_00", 2);
            Parts("3D Assets/Pellano/Walls/GH_Corner_Middle_Inside_00", 2);
        }

        /// <summary>The match pool: a sound of each kind, a muzzle flash per weapon type, a blood
        /// effect per weapon animation type (1 to 7), and the damage numbers of each kind, each
        /// with the animation it plays.</summary>
        private static GameObject MatchPoolPrefab()
        {
            MatchPool pool = new GameObject("Match Pool").AddComponent<MatchPool>();
            pool.Sounds = ((MatchPool.Sound[])Enum.GetValues(typeof(MatchPool.Sound))).Select(s => new MatchPool.SoundData { SoundType = s }).ToArray();
            pool.Muzzles = ((MatchPool.Weapon[])Enum.GetValues(typeof(MatchPool.Weapon))).Select(w => new MatchPool.MuzzleObject { WeaponType = w, Object = Scenes.Child(pool.gameObject, "Muzzle " + w, true) }).ToArray();
            pool.Bloods = Enumerable.Range(1, 7).Select(i => new MatchPool.BloodObject { WeaponSubType = i, Object = Scenes.Child(pool.gameObject, "Blood " + i, true) }).ToArray();
            pool.DamageNormal = Damage(pool, MatchDamage.DamageType.Normal);
            pool.DamageMiss = Damage(pool, MatchDamage.DamageType.Miss);
            pool.DamageCrit = Damage(pool, MatchDamage.DamageType.Critical);
            return pool.gameObject;
        }

        private static MatchDamage Damage(MatchPool pool, MatchDamage.DamageType type)
        {
            MatchDamage damage = Scenes.Child(pool.gameObject, "Damage " + type, true).AddComponent<MatchDamage>();
            damage.Type = type;
            damage.AnimList = new List<string> { "Damage" };
            return damage;
        }

        private static void Parts(string path, int children)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            EngineLoop.RegisterResource(path, () =>
            {
                GameObject go = new GameObject(name);
                for (int i = 0; i < children; i++)
                {
                    new GameObject(i.ToString()).transform.SetParent(go.transform, false);
                }
                return go;
            });
        }

        /// <summary>A tutorial group: its TutorialGroup (on a popup if it is one) and its entries,
        /// the last a T.</summary>
        private static void Tutorial<T>(string code, int entries = 1, bool popup = false) where T : BaseTutorialSequence
        {
            EngineLoop.RegisterResource(string.Format(ConstPrefab.NewTutorialGroup, code), () =>
            {
                GameObject go = new GameObject("Tutorial Group " + code);
                if (popup)
                {
                    go.AddComponent<BasePopup>();
                }
                TutorialGroup group = go.AddComponent<TutorialGroup>();
                group.TutorialList = new List<BaseTutorialSequence>();
                for (int i = 0; i < entries; i++)
                {
                    GameObject entry = new GameObject("Entry " + i);
                    entry.transform.SetParent(go.transform, false);
                    group.TutorialList.Add(i < entries - 1 ? entry.AddComponent<BaseTutorialSequence>() : entry.AddComponent<T>());
                }
                return go;
            });
        }

        private static void Popup<T>(string path) where T : Component
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            EngineLoop.RegisterResource(path, () => new GameObject(name).AddComponent<T>().gameObject);
        }
    }
}

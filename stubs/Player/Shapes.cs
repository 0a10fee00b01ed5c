// Stands in for what the Unity player's scenes and prefabs give every object of a type, where the
// code depends on it and a blank object lacks it: arrays holding the number of parts the code
// indexes, the first item of a list that the code clones as its template, the widget or collider
// that a component finds beside it with GetComponent, pool sizes, and the handlers that a prefab
// wires to its buttons. The stand-in's blank fill applies these shapes (EngineLoop.RegisterShape)
// and fills the parts' own fields.
using System.Collections.Generic;
using System.Reflection;
using TELVILIO;
using UnityEngine;

namespace Player
{
    public static class Shapes
    {
        /// <summary>Registers the shapes.</summary>
        public static void Register()
        {
            // Home: the news popup's layouts without and with the link button; a member's
            // figure, whose pelvis bone carries the collider that a tap on the member hits; the
            // fifteen days of the login reward.
            EngineLoop.RegisterShape<PopupNews>(news => news.ButtonLayout = Objects(news, "Layout", 2));
            EngineLoop.RegisterShape<GHFigureController>(figure =>
            {
                figure.Pelvis = Child(figure, "Pelvis").transform;
                figure.Pelvis.gameObject.AddComponent<BoxCollider>();
            });
            // A member's floating info shows one reward pop-up per need (ConstPlayerNeed).
            EngineLoop.RegisterShape<GHPlayerInfo>(info => info.PlayerRewards = Parts<GHPlayerReward>(info, "Reward", ConstPlayerNeed.TotalNeed));
            // The animator-state keeper sits on an animated figure, whose Animator it reads.
            EngineLoop.RegisterShape<PreserveAnimatorOnDisable>(keeper => keeper.gameObject.AddComponent<Animator>());
            EngineLoop.RegisterShape<PopUpFifteenClaimDailyRewards>(popup =>
            {
                SetField(popup, "_rewardContainers", Parts<FifteenDaysRewardContainer>(popup, "Day", 15));
                // The claim button sits in the claim block, the OK button (the only way to close)
                // in the OK block.
                SetField(popup, "_blockClaim", Button(popup, "Claim Block", "OnClickClaim"));
                SetField(popup, "_blockOK", Button(popup, "OK Block", "Close"));
            });
            // The daily reward's days are laid out by a grid; the cup of the day lists three cups;
            // a header amount starts counting when its icon has bounced; the settings' quality
            // buttons show their mark as child 1.
            EngineLoop.RegisterShape<PopupClaimDailyRewards>(popup => SetField(popup, "_dailyRewardsHolder", Child(popup, "Days").AddComponent<UIGrid>().transform));
            EngineLoop.RegisterShape<PopupCupToday>(popup => SetField(popup, "_items", Parts<BlockCupTodayItem>(popup, "Cup", 3)));
            EngineLoop.RegisterShape<HomeNumberAnimation>(number =>
            {
                number.IconTween = Child(number, "Icon").AddComponent<UIPlayTween>();
                number.IconTween.onFinished.Add(new EventDelegate(Method(number, "OnFinishIconScale")));
            });
            EngineLoop.RegisterShape<PopupSettings>(settings =>
            {
                foreach (string field in new[] { "_buttonLow", "_buttonHigh" })
                {
                    GameObject button = Child(settings, field);
                    Objects(button.transform, "Part", 2);
                    SetField(settings, field, button);
                }
            });
            // A member's level-up shows a row per attribute gained (three at most); the broken
            // weapon's popup closes with its X; the debug popup's button skips the tutorial.
            EngineLoop.RegisterShape<PopupSkillUp>(popup => popup.AttrUI = Parts<PlayerAttrUI>(popup, "Attribute", 3));
            EngineLoop.RegisterShape<PopupWeaponExpired>(popup => popup.CloseButton = Wired(popup, "Close", "Close"));
            EngineLoop.RegisterShape<PopupDebug>(popup => popup.SkipTutorialButton = Wired(popup, "Skip Tutorial", "SkipTutorial"));
            // The match history lists the last four matches.
            EngineLoop.RegisterShape<PopupMatchHistory>(history => history.MatchHistoryItems = Parts<ItemMatchHistory>(history, "Match", 4));

            // Shared by every screen: a button carries its sprite and the collider its state lives
            // on; the confirmation and information popups their text blocks and buttons; the reward
            // popup's overlay moves it on to the next reward; the team setup its five seats and four
            // tabs; the team profile its five member cards; the scout and profile panels their traits.
            EngineLoop.RegisterShape<ButtonTELVILIO>(button =>
            {
                button.Target = button.gameObject.AddComponent<UISprite>();
                button.gameObject.AddComponent<BoxCollider>();
            });
            EngineLoop.RegisterShape<GeneralPopUpConfirmation>(popup =>
            {
                popup.MidTextBlock = Objects(popup, "Mid Text", 2);
                int buttons = popup.name == "Popup Confirmation" ? 2 : 1;
                popup.ButtonList = Parts<ButtonTELVILIO>(popup, "Button", buttons);
                popup.ButtonLabelList = new UILabel[buttons];
                for (int i = 0; i < buttons; i++)
                {
                    popup.ButtonLabelList[i] = Child(popup.ButtonList[i], "Label").AddComponent<UILabel>();
                }
            });
            EngineLoop.RegisterShape<PopupGetItem>(popup =>
            {
                popup.OverlayButton = Child(popup, "Overlay").AddComponent<UIEventTrigger>();
                popup.OverlayButton.onClick.Add(new EventDelegate(Method(popup, "NextItem")));
            });
            EngineLoop.RegisterShape<PopupTeamSetupContent>(content =>
            {
                content.Block = Parts<PopupTeamSetupBlock>(content, "Seat", 5);
                content.Tabs = Parts<BlockToggleVisual>(content, "Tab", 4);
            });
            // A team setup seat's five weapon slots (main, secondary, knife, two grenades).
            EngineLoop.RegisterShape<PopupTeamSetupBlock>(block => block.Weapons = Parts<PopupTeamSetupWeapon>(block, "Weapon", 5));
            // The team setup's battle button plays, its X closes it.
            EngineLoop.RegisterShape<PopupTeamSetup>(setup =>
            {
                setup.BattleButton = Wired(setup, "Battle", "Play");
                setup.CloseButton = Wired(setup, "Close", "Close");
            });
            EngineLoop.RegisterShape<PopupTeamInfo>(team => team.PlayerCards = Parts<PlayerCardPopupTeamUI>(team, "Member", 5));
            EngineLoop.RegisterShape<PlayerTraitInfoContainer>(traits => traits.TraitInfo = Parts<PlayerTraitInfo>(traits, "Trait", 3));
            // The popups a screen's scene holds start hidden.
            EngineLoop.RegisterShape<PopupShopConfirmSingle>(Hidden);
            EngineLoop.RegisterShape<PopupShopConfirmBundle>(Hidden);
            EngineLoop.RegisterShape<PopupCardTransition>(Hidden);
            EngineLoop.RegisterShape<TacticPopupRepairAll>(Hidden);

            // The tutorial's team registration: a toggle per logo it offers, and the hidden country
            // list whose first row is the template of the others; each toggle calls the sequence.
            EngineLoop.RegisterShape<RegisterTutorialSequence>(register =>
            {
                register.LogoList = new List<LogoElement>(Parts<LogoElement>(register, "Logo", RegisterTutorialSequence.AvailLogo.Length));
                foreach (LogoElement logo in register.LogoList)
                {
                    logo.gameObject.AddComponent<UIToggle>().onChange.Add(new EventDelegate(Method(register, "OnLogoSelected")));
                }
                register.PopupNationality = Child(register, "Popup Nationality");
                register.PopupNationality.SetActive(false);
                register.NationalityWrapper = Child(register.PopupNationality.GetComponent<Transform>(), "Countries").transform;
                register.NationalityTemplate = Child(register.NationalityWrapper, "Country").AddComponent<NationalityElement>();
                register.NationalityTemplate.gameObject.AddComponent<UIToggle>().onChange.Add(new EventDelegate(Method(register, "OnNationalityChanged")));
                register.NationalityList = new List<NationalityElement> { register.NationalityTemplate };
            });

            // Home's edit mode: a shop cell's icon per resource (ConstFurniture), its stored
            // count on a badge of its own; a list tab per furniture type (ConstFurniture.Types);
            // the furniture editor on a widget, its colour button's collider and the price's two
            // parts (the currency and the stored mark); a room's four edge anchors; the
            // unlockables list, whose first child is the hidden row template. The selections,
            // and the piece a piece of furniture stands on, are the code's own.
            EngineLoop.RegisterShape<ShopFurnitureItem>(item =>
            {
                item.gameObject.AddComponent<UIWidget>();
                item.Resources = Objects(item, "Resource", ConstFurniture.ResourceNumber);
                item.InInventoryCountLabel = Child(Child(item, "Stored").transform, "Count").AddComponent<UILabel>();
                item.ButtonAction = Wired(item, "Action", "ClickedShopBuyFurniture");
            });
            EngineLoop.RegisterShape<ShopFurnitureContainer>(list => list.Tabs = Parts<BlockToggleVisual>(list, "Tab", System.Enum.GetValues(typeof(ConstFurniture.Types)).Length));
            EngineLoop.RegisterShape<FurnishObjectEditorContainer>(editor =>
            {
                editor.gameObject.AddComponent<UIWidget>();
                editor.ButtonColor = Child(editor, "Button Color");
                editor.ButtonColor.AddComponent<BoxCollider>();
                editor.Price = Child(editor, "Price").AddComponent<ShopPriceNormal>();
                Objects(editor.Price, "Price Part", 2);
                editor.ButtonCancel = Wired(editor, "Cancel", "Cancel");
            });
            EngineLoop.RegisterShape<RoomContainer>(rooms => SetField(rooms, "_roomSelectedAnchors", System.Array.ConvertAll(Objects(rooms, "Anchor", 4), anchor => anchor.transform)));
            EngineLoop.RegisterRunTime<FurnitureContainer>("FurnitureSelected");
            EngineLoop.RegisterRunTime<RoomContainer>("RoomSelected", "PaintSelected");
            EngineLoop.RegisterRunTime<FurnitureModel>("AttachedToModel");
            EngineLoop.RegisterShape<PopupPellanoUnlockables>(popup =>
            {
                Transform list = Child(popup, "List").transform;
                list.gameObject.AddComponent<UIWidget>();
                GameObject row = Child(list, "Row");
                row.SetActive(false);
                row.AddComponent<UIWidget>();
                row.AddComponent<SubPopupGHUnlockables>();
                SetField(popup, "_unlockableListRoot", list);
                SetField(popup, "_unlockableListItemPrefab", row);
            });
            EngineLoop.RegisterShape<SubPopupGHUnlockables>(row =>
            {
                GameObject unlocked = Child(row, "Unlocked");
                Child(unlocked.transform, "Link");
                SetField(row, "_unlockedLabel", unlocked);
            });

            // Scout (5): the ticket grid's template item; a podium per player of a multi scout (10,
            // the pulls of PremiumMulti).
            EngineLoop.RegisterShape<ScoutTicket>(tickets => tickets.ListItem = Template<ScoutTicketItem>(tickets, "Ticket"));
            EngineLoop.RegisterShape<ScoutPodiumMultiple>(multiple => multiple.Containers = Parts<PodiumContainer>(multiple, "Podium", 10));

            // Tactic (6): the five seats of the lineup and the five weapon slots of the selected
            // seat; five card slots with their focus and remove buttons; the player and weapon
            // lists' template cards, which sit on a widget (a player card shows a favourite-weapon
            // icon per slot, 4).
            EngineLoop.RegisterShape<TacticCardSetup>(setup =>
            {
                setup.CardThumbnails = Parts<TacticCardThumbnails>(setup, "Card", 5);
                setup.FocusButtons = Parts<ButtonTELVILIO>(setup, "Focus", 5);
                setup.RemoveButtons = Parts<ButtonTELVILIO>(setup, "Remove", 5);
            });
            EngineLoop.RegisterShape<TacticLineup>(lineup => lineup.LineupPlayers = new List<TacticLineupPlayer>(Parts<TacticLineupPlayer>(lineup, "Seat", 5)));
            EngineLoop.RegisterShape<TacticLineupDetail>(detail =>
            {
                detail.DisplayWeapons = Parts<DisplayWeapon>(detail, "Weapon", 5);
                detail.DisplayEmpty = Parts<DisplayWeaponEmpty>(detail, "Empty", 5);
                detail.ButtonRepairs = Parts<ButtonTELVILIO>(detail, "Repair", 5);
                detail.BlockNonRepairs = Objects(detail, "No Repair", 5);
            });
            EngineLoop.RegisterShape<TacticSelectPlayer>(select =>
            {
                // The code shows each card it fills; the template waits hidden.
                select.ListPlayer = Template<PlayerCardTacticUI>(select, "Player Card");
                select.ListPlayer[0].gameObject.SetActive(false);
            });
            EngineLoop.RegisterShape<PlayerCardTacticUI>(card =>
            {
                card.gameObject.AddComponent<UIWidget>();
                card.Icons = Parts<TacticWeaponIconDisplay>(card, "Weapon Icon", 4);
            });
            EngineLoop.RegisterShape<TacticSelectWeapon>(select => select.ListWeapon = Template<TacticWeaponSelectItem>(select, "Weapon"));
            EngineLoop.RegisterShape<TacticWeaponSelectItem>(item =>
            {
                // A weapon item's card, with its own select button beside the item's equip button.
                item.Display = Child(item, "Display").AddComponent<DisplayWeapon>();
                item.Display.ButtonAction = Child(item.Display, "Action").AddComponent<ButtonTELVILIO>();
            });
            // The card tabs' template card. The repair popup: its durability icons (MaxDurability,
            // 10), and its repair animation, which ends on the complete block in place of the first.
            EngineLoop.RegisterShape<TacticCardList>(list =>
            {
                // A card's tap puts it in the lineup's cards or takes it out.
                list.CardList = Template<DisplayCard>(list, "Card");
                list.CardList[0].CardButton = list.CardList[0].gameObject.AddComponent<UIButton>();
                list.CardList[0].CardButton.onClick.Add(new EventDelegate(Method(list.CardList[0], "TacticOnClick")));
            });
            EngineLoop.RegisterShape<TacticPopupRepairSingle>(popup =>
            {
                Hidden(popup);
                popup.InitialIconsDurability = Objects(popup, "Durability", 10);
                popup.BlockInitial = Child(popup, "Initial");
                popup.BlockComplete = Child(popup, "Complete");
                popup.Anim = popup.gameObject.AddComponent<Animation>();
                AnimationClip repair = new AnimationClip();
                repair.SetCurve("Initial", typeof(GameObject), "m_IsActive", AnimationCurve.Linear(0f, 0f, 1f, 0f));
                repair.SetCurve("Complete", typeof(GameObject), "m_IsActive", AnimationCurve.Linear(0f, 1f, 1f, 1f));
                popup.Anim.AddClip(repair, "RepairProgress");
            });

            // Members (7): a member card's favourite-weapon icons (4, as a player card's) and its
            // match skins, the second the T side; the drill's four sacrifice frames and its trainee's
            // bar with the preview; a player frame's tap opens the member's profile, whose buttons
            // dismiss, reveal the potential and train, and whose costume and match-skin slots each
            // open the skin picker (hidden) on their type.
            EngineLoop.RegisterShape<BlockMemberListItem>(item =>
            {
                item.Icons = Parts<TacticWeaponIconDisplay>(item, "Weapon Icon", 4);
                item.Tero = Child(item, "T Skin").AddComponent<BlockMatchSkins>();
                item.Tero.IsTero = true;
            });
            EngineLoop.RegisterShape<ContainerMemberDrill>(drill => drill.MemberSacrificedFrames = Parts<BlockMemberDrillSacrificedFrame>(drill, "Sacrificed", 4));
            EngineLoop.RegisterShape<BlockMemberDrillTrainingItem>(item => item.XPBar = Child(item, "XP Bar").AddComponent<BarVisualPreview>());
            EngineLoop.RegisterShape<PlayerFrameDisplay>(frame =>
            {
                frame.Button = Wired(frame, "Button", "ShowPopupProfile");
                frame.gameObject.AddComponent<DepthManager>();
            });
            EngineLoop.RegisterShape<PopupProfile>(profile =>
            {
                profile.DismissButton = Wired(profile, "Dismiss", "DismissPlayer");
                profile.SeePotentialButton = Wired(profile, "See Potential", "UnlockedPotentialConfirmation");
                profile.DrillButton = Wired(profile, "Drill", "DrillPlayer");
            });
            // The profiles' close button, over every tab, sends the edits and closes.
            EngineLoop.RegisterShape<PopupProfileController>(controller =>
            {
                controller.Profile = Child(controller, "Profile").AddComponent<PopupProfile>();
                controller.Profile.CloseButton = Wired(controller, "Close", "PrepareClose");
            });
            EngineLoop.RegisterShape<PopupRevealPotential>(popup =>
            {
                popup.UnlockRandomButton = Wired(popup, "Unlock Random", "UnlockRandomPotential");
                popup.UnlockAllButton = Wired(popup, "Unlock All", "UnlockAllPotential");
            });
            EngineLoop.RegisterShape<PopupEverydayLooks>(looks =>
            {
                looks.Head = SkinSlot(looks, "Head", EnumCostume.PellanoHead);
                looks.Torso = SkinSlot(looks, "Torso", EnumCostume.PellanoTorso);
                looks.Bottom = SkinSlot(looks, "Bottom", EnumCostume.PellanoBottom);
                looks.Footwear = SkinSlot(looks, "Footwear", EnumCostume.PellanoFootwear);
            });
            EngineLoop.RegisterShape<PopupMatchSkins>(skins =>
            {
                skins.BlockCT = SkinSlot(skins, "CT", EnumCostume.MatchCT);
                skins.BlockTero = SkinSlot(skins, "T", EnumCostume.MatchTero);
            });
            EngineLoop.RegisterShape<SelectSkinContainer>(Hidden);

            // Shop (8): the template item of each tab; a card's stat rows (eight tactic values,
            // the route and the effects); the item tabs' badges, as the warehouse's.
            EngineLoop.RegisterShape<ShopBundle>(shop =>
            {
                shop.ListBundle = Template<ShopItemBundle>(shop, "Bundle");
                shop.ListDeals = Template<ShopItemDeals>(shop, "Deal");
                shop.ListCard = Template<ShopItemCard>(shop, "Card");
                shop.ListExchange = Template<ShopItemDeals>(shop, "Exchange");
            });
            EngineLoop.RegisterShape<DisplayCard>(card =>
            {
                card.ContentBlocks = Objects(card, "Row", 12);
                card.ContentLabels = Parts<UILabel>(card, "Row Label", 12);
                card.ContentIcons = Parts<UISprite>(card, "Row Icon", 12);
            });
            EngineLoop.RegisterShape<ShopItem>(item =>
            {
                item.NotifWeaponType = Objects(item, "Weapon Badge", ConstWeapon.WeaponTypeNumber);
                item.NotifCostumeType = Objects(item, "Costume Badge", 6);
            });

            // Match (3): the killfeed's row templates (the code copies nine more of each) and its
            // four special-kill banners; the statistic's ten rows (its own and the loader's match
            // transition's); the profile's four favourite weapons; the trait messages; a
            // billboard's effect rows (one per attribute); the intro's five tactic cards a side
            // and five players, each holding one figure per gender (child 0 for Gender true).
            // The trait close-up is switched off in the scene (its Disable toggle): nothing sets
            // it up (InitializeTraitGH has no caller) and it looks its animator up on a hidden
            // figure; its camera is the first child of its animator.
            EngineLoop.RegisterShape<MatchKillfeed>(feed =>
            {
                feed.NormalKillfeedItemList = Template<MatchKillfeedItem>(feed, "Kill");
                feed.HeadshotKillfeedItemList = Template<MatchKillfeedItem>(feed, "Headshot");
                feed.SpecialKillFeedList = new List<SpecialKillFeedItem>(Parts<SpecialKillFeedItem>(feed, "Special", 4));
            });
            EngineLoop.RegisterShape<MatchStatistic>(stat =>
            {
                stat.AllNameLabels = Parts<UILabel>(stat, "Name", 10);
                stat.AllKillLabels = Parts<UILabel>(stat, "Kill", 10);
                stat.AllAssistLabels = Parts<UILabel>(stat, "Assist", 10);
                stat.AllDeathLabels = Parts<UILabel>(stat, "Death", 10);
                stat.AllMVPLabels = Parts<UILabel>(stat, "MVP", 10);
                stat.AllScoreLabels = Parts<UILabel>(stat, "Score", 10);
                stat.AllNameSprites = Parts<UISprite>(stat, "Name Row", 10);
                stat.AllKillSprites = Parts<UISprite>(stat, "Kill Row", 10);
                stat.AllAssistSprites = Parts<UISprite>(stat, "Assist Row", 10);
                stat.AllDeathSprites = Parts<UISprite>(stat, "Death Row", 10);
                stat.AllMVPSprites = Parts<UISprite>(stat, "MVP Row", 10);
                stat.AllScoreSprites = Parts<UISprite>(stat, "Score Row", 10);
            });
            EngineLoop.RegisterShape<MatchPersonalStats>(profile => profile.WeaponIcons = Parts<TacticWeaponIconDisplay>(profile, "Weapon", (int)TacticWeaponIconDisplay.Index.MAX));
            EngineLoop.RegisterShape<TraitEffect>(effect => effect.Effects = Parts<TraitEffectItem>(effect, "Effect", TraitEffect.MaxSize));
            EngineLoop.RegisterShape<ActiveCardBillboard>(billboard =>
            {
                billboard.StatusIncLabel = Parts<UILabel>(billboard, "Effect", ConstAttribute.AttributeTypeList.Length);
                billboard.SpriteList = Parts<UISprite>(billboard, "Effect Icon", ConstAttribute.AttributeTypeList.Length);
            });
            EngineLoop.RegisterShape<MatchIntroUI>(intro =>
            {
                SetField(intro, "_teamTacticsTerro", Parts<TacticCardThumbnails>(intro, "Card T", 5));
                SetField(intro, "_teamTacticsCT", Parts<TacticCardThumbnails>(intro, "Card CT", 5));
                SetField(intro, "_matchSkinContainers", Parts<MatchSkinContainer>(intro, "Skin", 5));
                GameObject[] figures = Objects(intro, "Figure", 5);
                foreach (GameObject figure in figures)
                {
                    Child(figure.transform, "Male").AddComponent<GHFigureController>();
                    Child(figure.transform, "Female").AddComponent<GHFigureController>();
                }
                SetField(intro, "_ghModels", figures);
            });
            EngineLoop.RegisterShape<TraitGHCharacter>(trait =>
            {
                Animator animator = Child(trait, "Camera Animator").AddComponent<Animator>();
                Child(animator, "Camera").AddComponent<Camera>();
                SetField(trait, "_CameraAnimator", animator);
                SetField(trait, "Disable", true);
            });

            // Leaderboard (9): the rows the pool holds (two pages of twenty: the page scrolled from
            // stays shown beside the next), each on a sprite that takes the rank colour.
            EngineLoop.RegisterShape<LeaderboardPool>(pool => pool.PooledAmount = 40);
            EngineLoop.RegisterShape<LeaderboardBlock>(block => block.gameObject.AddComponent<UISprite>());
            EngineLoop.RegisterShape<LeaderboardScreen>(board => board.PrevSeasonBlocks = Parts<LeaderboardBlock>(board, "Previous Season", 3));

            // Warehouse (11): a weapon card's durability icons, up to the 12 points that the buy
            // popup opens on, and its depth; a badge per weapon type (7) and per costume slot (CT, T and
            // the four Pellano ones).
            EngineLoop.RegisterShape<DisplayWeapon>(display =>
            {
                display.IconsDurability = Objects(display, "Durability", 12);
                display.gameObject.AddComponent<DepthManager>();
            });
            EngineLoop.RegisterShape<WarehouseContent>(content =>
            {
                content.NotifWeaponType = Objects(content, "Weapon Badge", ConstWeapon.WeaponTypeNumber);
                content.NotifCostumeType = Objects(content, "Costume Badge", 6);
            });

            // Missions (14): the world and stage lists' template items.
            EngineLoop.RegisterShape<MissionWorldController>(worlds => SetField(worlds, "_itemList", Template<MissionWorldItem>(worlds, "World")));
            EngineLoop.RegisterShape<MissionStageController>(stages => SetField(stages, "_itemList", Template<MissionStageItem>(stages, "Stage")));
            // A stage's details: its two clear rewards and four chest slots.
            EngineLoop.RegisterShape<MissionStageDetails>(details =>
            {
                SetField(details, "_clearRewards", Parts<GeneralReward>(details, "Clear Reward", 2));
                SetField(details, "_randomRewards", Parts<MissionRewardChest>(details, "Chest", 4));
            });
            // The stage clear popup's rows show a reward each; the chest row slides in by the tween
            // its play tween plays.
            EngineLoop.RegisterShape<MissionClearItem>(row => row.ClearRewards = Parts<GeneralReward>(row, "Reward", 1));
            EngineLoop.RegisterShape<MissionBoxContainer>(boxes =>
            {
                UIPlayTween play = Child(boxes, "Container").AddComponent<UIPlayTween>();
                SetField(boxes, "_playTween", play);
                SetField(boxes, "_missionContainerTween", play.gameObject.AddComponent<TweenPosition>());
            });

            // Cups and ranked play (the home's popups): a header button per cup of the day (three);
            // a chest bar per ranked chest (two); the MMR change's end button.
            EngineLoop.RegisterShape<PopupCup>(popup => SetField(popup, "_headerCupButtons", Parts<ButtonCupSelection>(popup, "Cup", 3)));
            // The cup tree: a tree per cup length (one to four matches, as the stages are named),
            // each with a line per stage reached (the matches and the title) and a lose mark per match.
            EngineLoop.RegisterShape<PopupCupTree>(popup =>
            {
                PopupCupTree.CupTreeView[] trees = new PopupCupTree.CupTreeView[4];
                for (int i = 0; i < trees.Length; i++)
                {
                    trees[i].Tree = Child(popup, "Tree " + (i + 1));
                    trees[i].LoseMarks = Objects(trees[i].Tree.transform, "Lose", i + 1);
                    trees[i].Lines = new PopupCupTree.CupTreeLineView[i + 2];
                    for (int j = 0; j < trees[i].Lines.Length; j++)
                    {
                        trees[i].Lines[j].Line = Objects(trees[i].Tree.transform, "Line " + j, 1);
                    }
                }
                SetField(popup, "_trees", trees);
            });
            // The cup result's win and lost blocks, each with the cup's logo and the journey's text.
            EngineLoop.RegisterShape<PopupCupResult>(popup =>
            {
                foreach (string result in new[] { "Win", "Lost" })
                {
                    PopupCupResult.BlockResultView block = new PopupCupResult.BlockResultView { Block = Child(popup, "Block " + result) };
                    block.TextureLogo = Child(block.Block.transform, "Logo").AddComponent<UITexture>();
                    block.LabelJourneyDesc = Child(block.Block.transform, "Journey").AddComponent<UILabel>();
                    SetField(popup, "_block" + result, block);
                }
            });
            EngineLoop.RegisterShape<BlockRankedSeason>(season => SetField(season, "_rankRewards", Parts<BarRankedReward>(season, "Chest Bar", 2)));
            // A chest bar's claim button sits in its completed block; the season end's next button.
            EngineLoop.RegisterShape<BarRankedReward>(bar =>
            {
                GameObject completed = Child(bar, "Completed");
                SetField(bar, "_blockCompleted", completed);
                SetField(bar, "_buttonClaim", Child(completed.transform, "Claim").AddComponent<ButtonTELVILIO>());
            });
            EngineLoop.RegisterShape<PopupEndSeason>(popup => popup.NextButton = Wired(popup, "Next", "OnButtonClicked"));
            EngineLoop.RegisterShape<PopupRankFluctuation>(popup => popup.EndButton = Wired(popup, "End", "Close"));

            // Achievements (home): the three category tabs, siblings under one parent in the
            // Category order, each a button switching to itself, its count in a badge that hides;
            // the list's hidden template item, whose claim button claims the item it sits in, with
            // one reward slot and three stars. The buttons find their popup and item when tapped,
            // as a copy of the prefab does.
            EngineLoop.RegisterShape<PopupAchievements>(popup =>
            {
                AchievementCategory[] categories = Parts<AchievementCategory>(Child(popup, "Categories").transform, "Category", 3);
                foreach (AchievementCategory category in categories)
                {
                    ButtonTELVILIO button = category.gameObject.AddComponent<ButtonTELVILIO>();
                    SetField(category, "_buttonESS", button);
                    SetField(category, "_buttonNotification", Child(Child(category, "Badge").transform, "Count").AddComponent<UILabel>());
                    EventDelegate.Add(button.OnFinished, () => Tapped<PopupAchievements>().SwitchCategory(ButtonTELVILIO.Current.gameObject));
                }
                SetField(popup, "_achievementCategoryButtons", categories);
                AchievementItem item = Child(popup, "Achievement").AddComponent<AchievementItem>();
                item.gameObject.SetActive(false);
                SetField(popup, "_achievementItem", item);
            });
            EngineLoop.RegisterShape<AchievementItem>(item =>
            {
                ButtonTELVILIO claim = Child(item, "Claim").AddComponent<ButtonTELVILIO>();
                EventDelegate.Add(claim.OnFinished, () => Tapped<PopupAchievements>().OnClaimAchievementRewards(Tapped<AchievementItem>().gameObject));
                SetField(item, "_taskClaimButton", claim);
                SetField(item, "_taskRewards", Parts<GeneralReward>(item, "Reward", 1));
                SetField(item, "_starRank", Parts<UISprite>(item, "Star", 3));
                SetField(item, "_starBG", Parts<UISprite>(item, "Star Back", 3));
            });
        }

        /// <summary>The T on the button just tapped or above it.</summary>
        private static T Tapped<T>() where T : Component
        {
            Transform t = ButtonTELVILIO.Current.transform;
            while (t.GetComponent<T>() == null)
            {
                t = t.parent;
            }
            return t.GetComponent<T>();
        }

        /// <summary>count parts holding a T under owner.</summary>
        private static T[] Parts<T>(Component owner, string name, int count) where T : Component
        {
            T[] parts = new T[count];
            for (int i = 0; i < count; i++)
            {
                parts[i] = Child(owner, name + " " + i).AddComponent<T>();
            }
            return parts;
        }

        /// <summary>count empty GameObjects under owner.</summary>
        private static GameObject[] Objects(Component owner, string name, int count)
        {
            GameObject[] parts = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                parts[i] = Child(owner, name + " " + i);
            }
            return parts;
        }

        private static GameObject Child(Component owner, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        /// <summary>A list holding the first item, which the code clones for the others.</summary>
        private static List<T> Template<T>(Component owner, string name) where T : Component
        {
            return new List<T> { Child(owner, name).AddComponent<T>() };
        }

        /// <summary>A costume slot: its button opens the skin picker on its type.</summary>
        private static BlockSkinBase SkinSlot(Component owner, string name, EnumCostume type)
        {
            BlockSkinBase slot = Child(owner, name).AddComponent<BlockSkinBase>();
            ShowSelectSkins show = slot.gameObject.AddComponent<ShowSelectSkins>();
            show.CostumeType = type;
            slot.gameObject.AddComponent<ButtonTELVILIO>().OnFinished.Add(new EventDelegate(show.ShowSelectSkin));
            return slot;
        }

        /// <summary>A block under owner holding a button that runs owner's method of that name.</summary>
        private static GameObject Button(Component owner, string name, string method)
        {
            GameObject block = Child(owner, name);
            ButtonTELVILIO button = Child(block.transform, "Button").AddComponent<ButtonTELVILIO>();
            button.OnFinished.Add(new EventDelegate(Method(owner, method)));
            return block;
        }

        /// <summary>A button under owner that runs owner's method of that name.</summary>
        internal static ButtonTELVILIO Wired(Component owner, string name, string method)
        {
            ButtonTELVILIO button = Child(owner, name).AddComponent<ButtonTELVILIO>();
            button.OnFinished.Add(new EventDelegate(Method(owner, method)));
            return button;
        }

        private static void Hidden(Component popup)
        {
            popup.gameObject.SetActive(false);
        }

        /// <summary>A handler the prefab wires to an event: target's method of that name (private
        /// ones too), bound to target so that a copy of the prefab calls its own.</summary>
        internal static EventDelegate.Callback Method(Component target, string method)
        {
            return (EventDelegate.Callback)System.Delegate.CreateDelegate(typeof(EventDelegate.Callback), target,
                target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
        }

        /// <summary>Sets a private serialized field, as the scene file does.</summary>
        internal static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}

// Stands in for what the Unity player's scenes and prefabs give every object of a type, where the
// code depends on it and a blank object lacks it: arrays holding the number of parts the code
// indexes, the first item of a list that the code clones as its template, the widget or collider
// that a component finds beside it with GetComponent, and pool sizes. The stand-in's blank fill
// applies these shapes (EngineLoop.RegisterShape) and fills the parts' own fields.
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
            // furniture shop's items on their widgets; the fifteen days of the login reward.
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
            EngineLoop.RegisterShape<ShopFurnitureItem>(item =>
            {
                item.gameObject.AddComponent<UIWidget>();
                item.Resources = Objects(item, "Resource", ConstFurniture.ResourceNumber);
            });
            EngineLoop.RegisterShape<PopUpFifteenClaimDailyRewards>(popup => SetField(popup, "_rewardContainers", Parts<FifteenDaysRewardContainer>(popup, "Day", 15)));

            // Shared by every screen: a button carries the collider its state lives on; the
            // confirmation and information popups their text blocks and buttons; the reward popup's
            // overlay moves it on to the next reward; the team setup its five seats and four tabs; the
            // team profile its five member cards; the scout and profile panels their traits.
            EngineLoop.RegisterShape<ButtonTELVILIO>(button => button.gameObject.AddComponent<BoxCollider>());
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
            EngineLoop.RegisterShape<PopupTeamSetupBlock>(seat => seat.Weapons = Parts<PopupTeamSetupWeapon>(seat, "Weapon", 5));
            EngineLoop.RegisterShape<PopupTeamInfo>(team => team.PlayerCards = Parts<PlayerCardPopupTeamUI>(team, "Member", 5));
            EngineLoop.RegisterShape<PlayerTraitInfoContainer>(traits => traits.TraitInfo = Parts<PlayerTraitInfo>(traits, "Trait", 3));
            // The popups a screen's scene holds start hidden.
            EngineLoop.RegisterShape<PopupShopConfirmSingle>(Hidden);
            EngineLoop.RegisterShape<PopupShopConfirmBundle>(Hidden);
            EngineLoop.RegisterShape<PopupCardTransition>(Hidden);
            EngineLoop.RegisterShape<TacticPopupRepairSingle>(Hidden);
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

            // Scout (5): the ticket grid's template item.
            EngineLoop.RegisterShape<ScoutTicket>(tickets => tickets.ListItem = Template<ScoutTicketItem>(tickets, "Ticket"));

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
            EngineLoop.RegisterShape<TacticCardList>(list => list.CardList = Template<DisplayCard>(list, "Card"));

            // Shop (8): the template item of each tab; a card's stat rows (eight tactic values,
            // the route and the effects).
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

            // Leaderboard (9): the rows the pool holds, each on a sprite that takes the rank colour.
            EngineLoop.RegisterShape<LeaderboardPool>(pool => pool.PooledAmount = 20);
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

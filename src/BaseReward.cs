/*
 * Describes one reward by type string, amount and optional item data, and turns it into a display
 * name. Currency types return their own type string, and both experience types return
 * "Experience". Item types look up the item's Name through the matching collection singleton,
 * using ExtraData.ItemID.
 */
namespace TELVILIO {
	public class BaseReward {
		public const string TypeBCoins = "BCoins";
		public const string TypeGCash = "GCash";
		public const string TypeGems = "Gems";
		public const string TypeWeapon = "Weapon";
		public const string TypeCard = "TacticCard";
		public const string TypeGHCostume = "GHCostume";
		public const string TypeMSkin = "MatchSkin";
		public const string TypeFurniture = "Furniture";
		public const string TypeTeamExp = "TeamExp";
		public const string TypeAllExp = "Exp";

		public class Extra {
			public string ItemID;
			public int Rarity;
		}

		public string RewardType;
		public int Value;
		public Extra ExtraData;

		public BaseReward() {
			// ExtraData starts non-null, so GetName can read ItemID without a null check.
			ExtraData = new Extra();
		}

		public string GetName() {
			switch (RewardType) {
				case TypeBCoins:
				case TypeGCash:
				case TypeGems:
					return RewardType;

				case TypeAllExp:
				case TypeTeamExp:
					return "Experience";

				case TypeWeapon:
					// Item lookups go through GetData, so an ItemID missing from its collection
					// throws rather than returning a blank name.
					var weaponData = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData(this.ExtraData.ItemID);
					return weaponData.Name;

				case TypeCard:
					var cardData = BaseCollectionSystem<CollectionCards, GameCardsData>.GetInstance().GetData(this.ExtraData.ItemID);
					return cardData.Name;

				case TypeGHCostume:
					var ghCostumeData = BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(this.ExtraData.ItemID);
					return ghCostumeData.Name;

				case TypeMSkin:
					var matchCostumeData = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance ();
					var matchSkinData = matchCostumeData.GetData (ExtraData.ItemID);
					return matchSkinData.Name;

				case TypeFurniture:
					var furnitureData = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance().GetData(this.ExtraData.ItemID);
					return furnitureData.Name;

			}
			// Any reward type not handled above yields an empty string.
			return string.Empty;
		}
	}
}

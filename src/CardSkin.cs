/*
 * Draws a costume card from a costume ID and a costume kind, for either pellano costumes (head,
 * torso, bottom, footwear) or match costumes of the CT or Tero team. The two-argument
 * ChangeDisplay does the drawing. The overloads that take data objects convert their type or team
 * to EnumCostume and forward to it. The three-argument overload draws first and then writes an
 * owned or stored count from the player's inventory. Drawing clears the count labels, so any count
 * has to be written after it.
 */
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Card face for a costume, covering both pellano and match costume types.
    /// </summary>
    public class CardSkin : MonoBehaviour
    {
        public UILabel Name;
        public UISprite IconCostume;
        public UISprite IconTeam;
        public UISprite BlockColor;
        public UITexture Texture = null;
        public UILabel AttrType;
        public UILabel AttrValue;
        public GameObject LabelEmpty;
        public UILabel OwnedAmount;
        public UILabel OwnedLabel;

        /// <summary>
        /// Maps the pellano data's Type to an EnumCostume and draws by ID, which fetches the data
        /// again from CollectionPellanoCostumes.
        /// </summary>
        public void ChangeDisplay(GamePellanoCostumeData costumeData)
        {
            EnumCostume costumeType = UtilCostume.TypePellanoToEnum(costumeData.Type);
            ChangeDisplay(costumeData.CostumeID, costumeType);
        }

        /// <summary>
        /// For match costumes, the enum kind comes from the Team field.
        /// </summary>
        public void ChangeDisplay(GameMatchCostumeData costumeData)
        {
            EnumCostume costumeType = UtilCostume.TypeMatchToEnum(costumeData.Team);
            ChangeDisplay(costumeData.CostumeID, costumeType);
        }

        /// <summary>
        /// Draws the card and then shows a count. Owned is the inventory Amount. Stored is Amount
        /// minus the number of entries in PlayerList; for example, Amount 3 with one listed player
        /// shows "x2". An ID missing from the inventory shows "x0".
        /// </summary>
        public void ChangeDisplay(string costumeID, EnumCostume costumeType, bool isStored)
        {
            ChangeDisplay(costumeID, costumeType);

            int costumeAmount;
            // Match and pellano costumes are kept in separate inventory dictionaries, so the kind
            // decides which one is searched.
            if (UtilCostume.IsMatchType(costumeType))
            {
                var inventoryList = SelfUserData.GetInstance().UserInventory.MatchSkinList;
                if (isStored)
                {
                    costumeAmount = ! inventoryList.ContainsKey(costumeID)
                        ? 0
                        : inventoryList[costumeID].Amount - inventoryList[costumeID].PlayerList.Count;
                }
                else
                {
                    costumeAmount = ! inventoryList.ContainsKey(costumeID)
                        ? 0
                        : inventoryList[costumeID].Amount;
                }
            }
            else
            {
                var inventoryList = SelfUserData.GetInstance().UserInventory.PellanoCostumeList;
                if (isStored)
                {
                    costumeAmount = ! inventoryList.ContainsKey(costumeID)
                        ? 0
                        : inventoryList[costumeID].Amount - inventoryList[costumeID].PlayerList.Count;
                }
                else
                {
                    costumeAmount = ! inventoryList.ContainsKey(costumeID)
                        ? 0
                        : inventoryList[costumeID].Amount;
                }
            }

            OwnedAmount.text = string.Format("x{0}", costumeAmount);
            OwnedLabel.text = isStored ? "Stored" : "Owned";
        }

        /// <summary>
        /// Sets the type icon, texture, name, attribute, team badge and block color from the
        /// collection data for this ID. It then clears both count labels.
        /// </summary>
        public void ChangeDisplay(string costumeID, EnumCostume costumeType)
        {
            // Resets the tint first, because the match case sets it to black; a reused card would
            // otherwise keep a black pellano icon. A kind not listed in the switch keeps the
            // previous sprite name.
            IconCostume.color = Color.white;
            switch (costumeType)
            {
                case EnumCostume.PellanoHead:
                    IconCostume.spriteName = "icon_head";
                    break;
                case EnumCostume.PellanoTorso:
                    IconCostume.spriteName = "icon_torso";
                    break;
                case EnumCostume.PellanoBottom:
                    IconCostume.spriteName = "icon_bottom";
                    break;
                case EnumCostume.PellanoFootwear:
                    IconCostume.spriteName = "icon_footwear";
                    break;
                case EnumCostume.MatchCT:
                case EnumCostume.MatchTero:
                    IconCostume.spriteName = "icon_member";
                    IconCostume.color = Color.black;
                    break;
            }

            UtilImage.SetCostume(Texture, costumeType, costumeID);

            // Match costumes are looked up in CollectionMatchCostumes and show a team badge.
            // Pellano costumes are looked up in CollectionPellanoCostumes and hide the badge.
            if (UtilCostume.IsMatchType(costumeType))
            {
                GameMatchCostumeData costumeData = CollectionMatchCostumes.GetInstance().GetData(costumeID);
                Name.text = costumeData.Name;
                ChangeAttribute(costumeData.AttrType, costumeData.AttrValue);

                IconTeam.gameObject.SetActive(true);
                // CT gets the CT badge and GetBlockTeamColor(false). Any other match kind gets the
                // Tero badge and GetBlockTeamColor(true).
                if (costumeType == EnumCostume.MatchCT)
                {
                    IconTeam.spriteName = "icon_badgect";
                    BlockColor.color = UtilColor.GetBlockTeamColor(false);
                }
                else
                {
                    IconTeam.spriteName = "icon_badgetr";
                    BlockColor.color = UtilColor.GetBlockTeamColor(true);
                }
            }
            else
            {
                GamePellanoCostumeData costumeData = CollectionPellanoCostumes.GetInstance().GetData(costumeID);
                Name.text = costumeData.Name;
                ChangeAttribute(costumeData.AttrType, costumeData.AttrValue);

                IconTeam.gameObject.SetActive(false);
                BlockColor.color = UtilColor.GetBlockPellanoColor();
            }

            // Clears the counts so a card drawn without a count shows none. The three-argument
            // overload fills them in afterwards.
            OwnedAmount.text = string.Empty;
            OwnedLabel.text = string.Empty;
        }

        /// <summary>
        /// Shows or hides the amount and its caption together.
        /// </summary>
        public void SetActiveOwnedLabel(bool isActive)
        {
            OwnedAmount.gameObject.SetActive(isActive);
            OwnedLabel.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// A null or empty attribute type hides both attribute labels and shows LabelEmpty instead.
        /// Otherwise the type is turned into a display name, and the value gets a plus sign, so 5
        /// becomes "+5".
        /// </summary>
        private void ChangeAttribute(string type, int value)
        {
            if (string.IsNullOrEmpty(type))
            {
                AttrType.gameObject.SetActive(false);
                AttrValue.gameObject.SetActive(false);
                LabelEmpty.SetActive(true);
            }
            else
            {
                AttrType.gameObject.SetActive(true);
                AttrValue.gameObject.SetActive(true);
                LabelEmpty.SetActive(false);

                AttrType.text = ConstAttribute.GetAttrName(type);
                AttrValue.text = string.Format("+{0}", value);
            }
        }
    }
}

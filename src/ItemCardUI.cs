/*
 * Holds three card faces (main weapon, additional weapon and skin), of which the skin methods show
 * only one. It also provides a factory that creates the card prefab under a parent and shows a
 * costume on it.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ItemCardUI : MonoBehaviour
    {
        public CardMain Main;
        public CardAdditional Additional;
        public CardSkin Skin;

        public DepthManager DepthManager;

        /// <summary>
        /// Loads the "Prefab UI/Item Card UI" prefab under parent and shows the costume with an
        /// owned or stored count.
        /// </summary>
        public static ItemCardUI ShowSkinCard(Transform parent, string costumeID, EnumCostume costumeType, bool isStored)
        {
            ItemCardUI card = UtilGeneral.InstantiateObject<ItemCardUI>("Prefab UI/Item Card UI", parent);
            card.DisplaySkin(costumeID, costumeType, isStored);

            return card;
        }

        public void DisplaySkin(string costumeID, EnumCostume costumeType, bool isStored)
        {
            // Hides both weapon faces so only the skin face is visible.
            Main.gameObject.SetActive(false);
            Additional.gameObject.SetActive(false);
            Skin.gameObject.SetActive(true);

            Skin.ChangeDisplay(costumeID, costumeType, isStored);
        }

        /// <summary>
        /// Like the three-argument overload, but it shows no count, because CardSkin leaves the
        /// count labels empty.
        /// </summary>
        public void DisplaySkin(string costumeID, EnumCostume costumeType)
        {
            Main.gameObject.SetActive(false);
            Additional.gameObject.SetActive(false);
            Skin.gameObject.SetActive(true);

            Skin.ChangeDisplay(costumeID, costumeType);
        }
    }
}

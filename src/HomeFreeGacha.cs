/*
 * Shows the free-gacha badge when at least one of two free pulls is available at the current time,
 * and hides the whole object otherwise. Each block follows its own availability check. The grid is
 * repositioned after the toggles so only the active blocks are laid out.
 */
using UnityEngine;

namespace TELVILIO
{
    public class HomeFreeGacha : MonoBehaviour
    {

        [SerializeField]
        private GameObject BlockFreePremium;
        [SerializeField]
        private GameObject BlockFreeNormal;

        [SerializeField]
        private UIGrid GridItem;

        public void Refresh()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            int timestamp = UtilTime.GetCurrentTimestamp();
            bool isFreeAvailable = charData.IsFreeGachaAvailable(timestamp,
                "LocalSingle");
            bool isPremiumFreeAvailable = charData.IsFreeGachaAvailable(timestamp,
                "PremiumSingle");

            if (isFreeAvailable || isPremiumFreeAvailable)
            {
                gameObject.SetActive(true);
                BlockFreePremium.SetActive(isPremiumFreeAvailable);
                BlockFreeNormal.SetActive(isFreeAvailable);
                GridItem.Reposition();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

    }

}

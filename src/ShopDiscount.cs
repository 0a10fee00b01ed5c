/*
 * Shows up to two discount percentage labels, one for each currency with a nonzero discount,
 * stacked upward in a fixed order.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ShopDiscount : MonoBehaviour
    {
        public UILabel DiscountCash;
        public UILabel DiscountCredit;

        private const float _height = 45;

        public void DisplayDiscount(ItemPrice discount)
        {
            DiscountCash.gameObject.SetActive(false);
            DiscountCredit.gameObject.SetActive(false);

            // Counts the labels shown so far so each one takes the next slot. With both values
            // nonzero, the BCoins label sits at y 0 and the Gems label at y 45; with only Gems
            // nonzero, the Gems label moves down to 0.
            int sideIndex = 0;

            if (discount.BCoins != 0)
            {
                DiscountCash.gameObject.SetActive(true);
                DiscountCash.text = string.Format("{0}%\nCash", discount.BCoins);
                ChangePosition(DiscountCash.transform, sideIndex);
                sideIndex++;
            }

            if (discount.Gems != 0)
            {
                DiscountCredit.gameObject.SetActive(true);
                DiscountCredit.text = string.Format("{0}%\nGold", discount.Gems);
                ChangePosition(DiscountCredit.transform, sideIndex);
                sideIndex++;
            }
        }

        private void ChangePosition(Transform block, int i)
        {
            float y = i * _height;
            block.localPosition = new Vector3(block.localPosition.x, y, block.localPosition.z);
        }
    }
}

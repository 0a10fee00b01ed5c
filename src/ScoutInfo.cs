/*
 * Fills the panel for one scouted player: flag, gender, name, overall and offense scores,
 * attribute chart, frame, traits and role. It also sets the OK and retry buttons from the number
 * of players still to be revealed. Awake wires the role button to ShowRoleInfo, which reads the
 * player stored by SetInfo, so SetInfo must run before the tooltip can work.
 */
using UnityEngine;

namespace TELVILIO
{
	public class ScoutInfo : MonoBehaviour 
	{
		public UISprite NationalityLogo;
		public UISprite GenderLogo;
		public UILabel NameLabel;
		public UILabel FansLabel;
		public UILabel OverallSkillLabel;
		public UILabel OffenseLabel;
		public ChartAttrDisplay Chart;
		public TELVILIO.PlayerFrameDisplay Frame;
		public PlayerTraitInfoContainer TraitContainer;
		public ButtonTELVILIO OkButton;
		public UILabel GachaButtonLabel;
		public ShopPriceNormal GachaButtonPrice;
        public UITexture GachaButtonTicket;
        public ButtonTELVILIO GachaButton;
		public UILabel OkButtonLabel;
		[SerializeField]
		private UILabel RoleLabel;
		public ButtonTELVILIO ButtonRole;

        private OtherUserPlayerData _playerData;

		// Use this for initialization
		private void Awake() 
		{
			EventDelegate.Set(this.ButtonRole.OnFinished, ShowRoleInfo);			
		}

		public void SetInfo(OtherUserPlayerData playerData, int remaining, ConfShopGacha shopData, ConfTicketGacha ticketData)
		{
            _playerData = playerData;

			UtilImage.SetFlag(this.NationalityLogo, playerData.Nationality);
			UtilImage.SetGender(this.GenderLogo, playerData.Gender);
			this.NameLabel.text = playerData.Name;
			this.OverallSkillLabel.text = string.Format("OVR {0}", playerData.BaseAttr.GetOverall());
			this.OffenseLabel.text = string.Format("OFF {0}", playerData.BaseAttr.GetOffense());

			this.Chart.CreateTriangle(playerData);
			// This frame gets clicking and the icon enabled. ProfileType is set on the next line
			// because ChangeDisplay resets it to General.
			this.Frame.ChangeDisplay(playerData, true, true, true, null);
		    this.Frame.ProfileType = PopupProfileController.ProfileType.ForceOther;

		    this.TraitContainer.SetTraits(playerData.Traits);
		
            // Zero means this is the last player of the pull, so only then is a retry offered. For
            // example, a five-player pull starts with "OK (4)" and counts down to plain "OK".
            if (remaining == 0)
            {                
                SetGachaButton(shopData, ticketData);
				this.OkButtonLabel.text = "OK";
            }
            else
            {
				this.GachaButton.gameObject.SetActive(false);
                this.OkButtonLabel.text = string.Format("OK ({0})", remaining);
            }

			this.RoleLabel.text = string.Format("{0}", ConstPlayer.PlayerRoleDict[playerData.PlayerRole]);
		}

        private void SetGachaButton(ConfShopGacha shopData, ConfTicketGacha ticketData)
        {
            // During tutorial step 6 the retry button is always hidden, whatever the currency.
            bool showTutorial = TutorialManager.IsInTutorial(6);
            if (showTutorial)
            {
                this.GachaButton.gameObject.SetActive(false);
            }
            else if (shopData != null)
            {
                this.GachaButtonPrice.PriceIcon.gameObject.SetActive(true);
                this.GachaButtonPrice.PriceLabel.gameObject.SetActive(true);
                this.GachaButtonTicket.gameObject.SetActive(false);                

                // A null Price means there is no gem price, so the button stays hidden on this
                // path.
                bool isUsingGem = shopData.Price != null;
                // The comparison is strict: with a price of 300, a user holding exactly 300 gems
                // does not get the button.
                bool haveEnoughGems = isUsingGem && SelfUserData.GetInstance().UserCharData.Gems > shopData.Price.Value;
                this.GachaButton.gameObject.SetActive(haveEnoughGems);

                if (haveEnoughGems)
                {
                    int total = shopData.Pull.Count;
                    var currType = EnumCurrency.Gems;

                    this.GachaButtonPrice.ChangeDisplay(shopData.Price.Value, currType);
                    // A one-pull package reads "Once More!", while a ten-pull package reads "Scout
                    // 10 for" in front of the price.
                    this.GachaButtonLabel.text = total <= 1 ? "Once More!" : "Scout " + total + " for";
                    this.GachaButton.normalSprite = "btn_general2";
                    this.GachaButton.defaultColor = UtilColor.GetButtonGachaColor(true);
                }
            }
            else
            {
                this.GachaButtonPrice.PriceIcon.gameObject.SetActive(false);
                this.GachaButtonPrice.PriceLabel.gameObject.SetActive(false);
                this.GachaButtonTicket.gameObject.SetActive(true);

                int ticketCount = SelfUserData.GetInstance().UserInventory.GetTicketCount(ticketData.TicketID);
                // The ticket icon and label are set only when at least one ticket is held; with
                // zero tickets the button is just hidden.
                bool haveTicket = ticketCount > 0;
                this.GachaButton.gameObject.SetActive(haveTicket);

                if (haveTicket)
                {                    
                    UtilImage.SetTicketIcon(this.GachaButtonTicket, ticketData.TicketID);
					this.GachaButtonLabel.text = "Once More!";
                    this.GachaButton.normalSprite = "btn_general2";
                    this.GachaButton.defaultColor = UtilColor.GetButtonGachaColor(true);
                }
            }
        }

        private void ShowRoleInfo()
        {
            // Both tables are indexed by the same role key, so a role must be present in each of
            // them.
            string name = ConstPlayer.PlayerRoleDict[_playerData.PlayerRole];
            string info = ConstPlayer.PlayerRoleInfo[_playerData.PlayerRole];

            Tooltip.ShowTooltip(name, info);
        }
    }
}

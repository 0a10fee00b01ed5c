/*
 * Shows the combined tactic stats for one side. ProcessData adds up the card effects of that
 * side's eligible cards, then adds the attributes of every seated player. Refresh spreads these
 * totals across a chart, four level bars and three labels. Initialize stores the side flag and
 * draws once, and later Refresh calls recompute from the shared TacticData and user data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class TacticCardValue : MonoBehaviour
    {
        public ChartAttrDisplay OVRChart;
        public UILabel OVRLabel;
        public TacticCardLevel CautionRushLevel;
        public TacticCardLevel GroupRogueLevel;
        public TacticCardLevel PassiveAgroLevel;
        public TacticCardLevel CampPatrolLevel;
        public UILabel RouteALabel;
        public UILabel RouteBLabel;
        public UILabel ArmorLabel;

        private bool _isCT;

        public void Initialize(bool isCT)
        {
            _isCT = isCT;
            Refresh();
        }

        public void Refresh()
        {
            PlayerAttribute attr;
            GameCardsData.CardTacticValue value;
            int routeAB;
            int armor;
            ProcessData(out attr, out value, out routeAB, out armor);

            // routeAB splits 100 percent between the two routes around 50: routeAB 20 gives A 30%
            // and B 70%, and 60 clamps to 0% and 100%.
            int routeA = Mathf.Clamp(50 - routeAB, 0, 100);
            int routeB = Mathf.Clamp(50 + routeAB, 0, 100);

            OVRChart.CreateTriangle(attr, 5);
            OVRLabel.text = attr.GetOverall().ToString();
            CautionRushLevel.SetLevel(value.CautionRush);
            GroupRogueLevel.SetLevel(value.GroupRogue);
            PassiveAgroLevel.SetLevel(value.PassiveAgro);
            CampPatrolLevel.SetLevel(value.CampPatrol);
            RouteALabel.text = string.Format("{0}%", routeA);
            RouteBLabel.text = string.Format("{0}%", routeB);
            // For example, a total of 12 shows as "+12".
            ArmorLabel.text = string.Format("+{0}", armor);
        }
        private void ProcessData(out PlayerAttribute totalAttribute, out GameCardsData.CardTacticValue totalValue, out int totalRouteAB, out int totalArmor)
        {
            TacticData tacticData = TacticData.GetInstance();
            SelfUserData userData = SelfUserData.GetInstance();
            UserInventoryData userInventory = userData.UserInventory;

            List<string> cards;
            // Only eligible cards feed the totals, so lineup cards shown with an overlay in the
            // setup panel add nothing.
            if (_isCT)
            {
                cards = tacticData.CardLineup.Eligible.CT;
            }
            else
            {
                cards = tacticData.CardLineup.Eligible.TR;
            }

            List<BaseUserCards> eligibleCardList = new List<BaseUserCards>();
            foreach (string cardID in cards)
            {
                eligibleCardList.Add(userInventory.CardList[cardID]);
            }
            HashSet<string> cardEffect;
            UtilGeneral.ProcessCardData(eligibleCardList, out totalAttribute, out totalValue, out totalRouteAB, out totalArmor, out cardEffect);

            // The same five seats are summed whichever side is shown; empty seats add nothing.
            for (int i = 0; i < 5; i++)
            {
                string playerID = tacticData.SeatLineup[i].PlayerID;
                if (string.IsNullOrEmpty(playerID))
                {
                    continue;
                }
                SelfUserPlayerData playerData = userData.GetPlayer(playerID);
                // PlayerAttribute's + operator accumulates onto the card totals from
                // ProcessCardData.
                totalAttribute += playerData.CurrentAttr;
            }
        }
    }
}

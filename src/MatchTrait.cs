/*
 * Drives the three trait widgets on the match screen. PrepareRound resets the activation notice
 * and re-indexes the effect list. ShowTrait looks up the triggered trait by ID and passes it to
 * the activation notice, the effect log and the character display in that order, then hides the
 * player profile's stats.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchTrait : MonoBehaviour
    {
        public TraitActive Active;
        public TraitEffect Effect;
        public TraitGHCharacter GHCharacter;
        
        public void PrepareRound()
        {
            Active.ResetUI();
            Effect.PrepareRound();
        }

        public void ShowTrait(PlayerTraitController traitController)
        {
            CollectionTrait collection = CollectionTrait.GetInstance();
            string traitID = traitController.TraitID;
            // An unknown trait ID is logged and nothing is shown, so none of the widgets change.
            if (!collection.HaveData(traitID))
            {
                UtilMatch.LogError(string.Format("Trait: {0} not recognize.", traitID));
                return;
            }

            GameTrait trait = collection.GetData(traitID);

            PlayerController activator = traitController.Player;
            OtherUserPlayerData activatorData = activator.Stats.PlayerData;
            string targetName = traitController.TriggerTarget.Stats.PlayerData.Name;

            // Only TeamType Terrorist counts as terrorist. This flag picks the name colours in
            // Effect and the display in GHCharacter.
            bool isActivatorTero = (activator.Team.TeamType == TeamController.SideType.Terrorist);

            Active.Show(trait, activator, activatorData);
            Effect.Show(trait, activatorData.Name, targetName, activatorData.Gender, isActivatorTero);
            GHCharacter.Show(trait, activator, activatorData, isActivatorTero);

            BaseExtendScreen<MatchScreen>.GetInstance().PlayerProfile.HideStat();
        }
    }
}

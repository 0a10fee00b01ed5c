/*
 * Fills trait slots in order from a list of trait IDs and hides the slots that are left over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO {

    public class PlayerTraitInfoContainer : MonoBehaviour {
        public PlayerTraitInfo[] TraitInfo;

        public void SetTraits(List<string> traitIDs) {
            int i = 0;

            // Null or empty IDs are skipped without using a slot; more non-empty IDs than slots
            // throws IndexOutOfRangeException.
            foreach(string traitID in traitIDs.Where(o=> !string.IsNullOrEmpty(o))) {
                PlayerTraitInfo playerTrait = TraitInfo[i++];
                playerTrait.gameObject.SetActive(true);
                playerTrait.SetTraitInfo(traitID);                
            }

            // Continues from the first unused slot and hides every slot after it.
            for (; i < TraitInfo.Length; i++) {
                TraitInfo[i].gameObject.SetActive(false);
            }
        }
    }
}

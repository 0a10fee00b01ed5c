/*
 * Fills a bar with the current synergy as a fraction of MaxSynergy. It also labels the capacity
 * bonus earned for each full synergy level.
 */
using UnityEngine;

namespace TELVILIO
{
  public class TacticSynergy : MonoBehaviour
  {
    private const int Partition = 200;

    public UISprite FillBar;
    public UILabel CapacityLabel;

    //---------------------
    // Public
    //---------------------
    public TacticSynergy()
    {
    }

    public void RefreshSynergy()
    {
      var currentSynergy = TacticData.GetInstance().Synergy;
      ChangeDisplay(currentSynergy);
    }

    private void ChangeDisplay(int synergy)
    {
      var percent = (float)synergy / (float)SystemStatic.GetInstance().General.MaxSynergy;
      FillBar.fillAmount = percent;

      var gen = SystemStatic.GetInstance().General;
      var maxLvl = gen.MaxSynergyLevel;
      var max = gen.MaxSynergy;
      var bonus = gen.BonusCapacity;
      var partitionSize = max / maxLvl;
      // Integer division already floors here. For example, a MaxSynergy of 1000 with 5 levels
      // gives partitions of 200, so a synergy of 450 reaches level 2 and shows 2 * BonusCapacity.
      var nLevel = Mathf.FloorToInt(synergy / partitionSize);
      var value = nLevel * bonus;
      CapacityLabel.text = string.Format("+{0}", value);
    }
  }
}

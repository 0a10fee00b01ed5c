/*
 * Member row for drill training that previews gains. The labels show a projected overall and
 * offense, and the XP bar pairs current progress with a preview fill. The Reset methods restore
 * both from the bound player's stored values.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BlockMemberDrillTrainingItem : BlockMemberItem {

        public void UpdateOVROffLabel(int ovr, int offense)
        {
            // A projected overall is shown only if it is above the current one; an equal or lower
            // value leaves the labels unchanged.
            if (ovr <= _playerData.CurrentAttr.GetOverall())
            {
                return;
            }

            OVR.text = string.Format("OVR {0}", ovr);
            Offense.text = string.Format("OFF {0}", offense);
            UtilColor.SetLabelDrillOVRColor(OVR, true);
        }

        public void ResetOVRLabel()
        {
            OVR.text = string.Format("OVR {0}", _playerData.CurrentAttr.GetOverall());
            Offense.text = string.Format("OFF {0}", _playerData.CurrentAttr.GetOffense());
            UtilColor.SetLabelDrillOVRColor(OVR, false);
        }

        public void UpdateEXPBar(int current, int preview, int max)
        {
            // Casts the inherited bar, so this row's XPBar must be a BarVisualPreview.
            BarVisualPreview preBar = (BarVisualPreview)XPBar;
            preBar.ChangeDisplay(current, max);
            preBar.ChangePreviewDisplay(preview);
        }

        public void ResetExpBar()
        {
            BarVisualPreview preBar = (BarVisualPreview)XPBar;
            preBar.ChangeDisplay(_playerData.CurrentExp, _playerData.GetMaxExp());
            preBar.ChangePreviewDisplay(_playerData.CurrentExp);
        }
    }
}

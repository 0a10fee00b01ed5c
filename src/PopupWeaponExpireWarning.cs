/*
 * Warns before a match about weapons left with one durability, gathered per player from
 * SelfUserData.GetNearExpiredWeapons. The header counts every such weapon. The detail text lists
 * at most eight of them as type, name and owner, then a count of the rest. Continue hides the
 * popup through the base screen and runs onContinue; close and back both just close.
 */
namespace TELVILIO
{
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PopupWeaponExpireWarning : SimpleExtendPopup<PopupWeaponExpireWarning> 
{
    private const string _warningHeader = "WARNING!\n\n[c][FD4343FF]{0} following weapons[/c] only have 1 DUR left and will lost forever if you battle once more.";
    private const string _warningDetailLine = "{0} [c][FD4343FF]- {1} ({2})[/c]\n";
    private const string _warningDetailLineLeft = "[c][FD4343FF]+{0} other weapons[/c]";

    /// <summary>
    /// The cap on detail lines; weapons past it only add to the total.
    /// </summary>
    private const int _warningDetailLineCount = 8;


    [Header("Warning")]
    [SerializeField] private UILabel _labelWarningHeader;
    [SerializeField] private UILabel _labelWarningDetail;

    [Header("Buttons")]
    [SerializeField] private ButtonTELVILIO _buttonClose;
    [SerializeField] private ButtonTELVILIO _buttonBack;
    [SerializeField] private ButtonTELVILIO _buttonContinue;

    private EventDelegate.Callback OnContinue;

    public static void ShowPopupWarning(EventDelegate.Callback onContinue, EventDelegate.Callback onClose)
    {
        var popup = ScreenShowPopup("Prefab UI/Popup Weapon Expire Warning");
        popup.ShowWarning (onContinue, onClose);
    }

    public void ShowWarning(EventDelegate.Callback onContinue, EventDelegate.Callback onClose)
    {
        OnClose = onClose;
        OnContinue = onContinue;

        SelfUserData selfUser = SelfUserData.GetInstance();
        UserInventoryData necessaryWeapons = selfUser.UserInventory;
        StringBuilder warningDetail = new StringBuilder();
        int displayCount = 0;
        int totalExpiringAmount = 0;
        Dictionary<string, List<string> > allPlayerNearExpiredWeaponGIDList = selfUser.GetNearExpiredWeapons();

        foreach (var NearExpireList in allPlayerNearExpiredWeaponGIDList)
        {
            string playerID = NearExpireList.Key;
            string playerName = selfUser.GetPlayer(playerID).Name;
            List< string > listOfGIDs = NearExpireList.Value;

            totalExpiringAmount += listOfGIDs.Count;

            // Once the cap is reached, later players still add to the total but list nothing.
            if (displayCount >= _warningDetailLineCount)
            {
                continue;
            }

            for (int iIndex = 0; iIndex < listOfGIDs.Count; ++iIndex)
            {
                if (displayCount < _warningDetailLineCount)
                {
                    GameWeaponBase weaponToDisplay = necessaryWeapons.GetWeaponByGID(listOfGIDs[iIndex]);
                    string weaponName = weaponToDisplay.Name;
                    string weaponType = UtilWeapon.GetWeaponIndexName( 
                                                UtilWeapon.GetWeaponIndex(weaponToDisplay.WeaponType) );

                    warningDetail.Append (string.Format (_warningDetailLine, weaponType, weaponName, playerName));
                    displayCount++;
                }
                else
                {
                    break;
                }
            }
        }//END-FOR: all players that has weapons that is near expried ( 1 DUR or below )

        // Example: lists of 5, 4 and 2 weapons show all 5 from the first player, 3 from the second
        // and none from the third. The total is 11, so the last line reads +3 other weapons. With
        // fewer than eight weapons in all, no such line is added.
        if (displayCount == _warningDetailLineCount)
        {
            //Only display : X others
            int othersCount = totalExpiringAmount - displayCount;

            if (othersCount > 0)
            {
                warningDetail.Append( string.Format (_warningDetailLineLeft, othersCount) );
            }
        }

        _labelWarningHeader.text = string.Format(_warningHeader, totalExpiringAmount);
        _labelWarningDetail.text = warningDetail.ToString();

        EventDelegate.Set(_buttonClose.OnFinished, this.Close);
        EventDelegate.Set(_buttonBack.OnFinished, this.Close);
        EventDelegate.Set(_buttonContinue.OnFinished, this.ContinueToMatch);
    }

    private void ContinueToMatch(){
        BaseScreen.GetBaseInstance().HidePopup();
        UtilGeneral.ExecuteCallback(ref OnContinue);
    }
}
}

/*
 * Tells the user a weapon has expired and names the player who last used it. The weapon comes by
 * ID from the weapon collection and the player from SelfUserData. The weapon card and player frame
 * are instantiated on the first SetData only, set to depth 19 and refreshed on every later call.
 * The caller's callback becomes the close handler.
 */
namespace TELVILIO
{
using UnityEngine;

public class PopupWeaponExpired : SimpleExtendPopup<PopupWeaponExpired> 
{
    /// <summary>
    /// The title takes the weapon name and the content takes the player name.
    /// </summary>
    public const string TitleFormat = "{0} has expired";
    public const string ContentFormat = "The weapon was last used by {0}.\nDon't forget to assign another weapon to this player.";

    public UILabel TitleLabel;
    public UILabel ContentLabel;
    public ButtonTELVILIO CloseButton;

    public Transform WeaponCardContainer;
    public Transform PlayerFrameContainer; 

    private SelfUserPlayerData playerData;
    private GameWeaponBase weaponData;

    private DisplayWeapon _weaponDisplay;
    private PlayerFrameDisplay _playerDisplay; 
    private EventDelegate.Callback _onExit;

    public static void ShowPopup(string weaponID, string playerID, EventDelegate.Callback callback)
    {
        var popup = ScreenShowPopup("Prefab UI/Popup Weapon Expired");
        popup.SetData(weaponID, playerID, callback);
    }

    public void SetData(string weaponID, string playerID, EventDelegate.Callback callback)
    {
        weaponData = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData(weaponID);
        playerData = SelfUserData.GetInstance().GetPlayer(playerID);

        TitleLabel.text = string.Format(TitleFormat, weaponData.Name);
        ContentLabel.text = string.Format(ContentFormat, playerData.Name);

        if (_weaponDisplay == null)
        {
            _weaponDisplay = UtilGeneral.InstantiateObject<DisplayWeapon>("Prefab UI/Display/Display Weapon", WeaponCardContainer);
            _weaponDisplay.GetComponent<DepthManager>().SetDepth(19);
        }
        _weaponDisplay.ChangeDisplay(weaponData);
        // Marks the card as expired after loading the weapon data into it.
        _weaponDisplay.ShowExpired();

        if (_playerDisplay == null)
        {
            _playerDisplay = UtilGeneral.InstantiateObject<PlayerFrameDisplay>("Prefab UI/Player Frame", PlayerFrameContainer);
            _playerDisplay.GetComponent<DepthManager>().SetDepth(19);
        }
        _playerDisplay.ChangeDisplay(playerData);

        OnClose = callback;
    }
}
}

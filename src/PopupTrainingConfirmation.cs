/*
 * Asks the user to confirm training a player, given by ID and looked up in SelfUserData, with a
 * number of supporting players at a shown cost. Confirm hides the popup through the base screen
 * and then runs onConfirmed. Cancel goes through Close, with onClose stored as the close handler.
 */
namespace TELVILIO
{
using UnityEngine;

public class PopupTrainingConfirmation : SimpleExtendPopup<PopupTrainingConfirmation> 
{
    /// <summary>
    /// {0} takes the player's name and {1} the supporting player count.
    /// </summary>
    private const string _textConfirmation = "You are about to train [c][b243ff]{0}[-][/c] with {1} players.\n[c][E80000FF](Supporting players will not return)[-][/c]";

    [Header("Confirmation")]
    [SerializeField] private PlayerFrameDisplay _frame;
    [SerializeField] private UILabel _labelConfirmation;
    [SerializeField] private UILabel _labelCost;

    [Header("Buttons")]
    [SerializeField] private ButtonTELVILIO _buttonConfirm;
    [SerializeField] private ButtonTELVILIO _buttonCancel;

    private EventDelegate.Callback _onConfirmed;

    public static void ShowTrainingConfirmation(string playerID, int sacrificedPlayerCount, int cost, EventDelegate.Callback onConfirmed, EventDelegate.Callback onClose)
    {
        var popup = ScreenShowPopup("Prefab UI/Popup Training Confirmation");
        popup.ShowConfirmation(playerID, sacrificedPlayerCount, cost, onConfirmed, onClose);        
    }

    private void ShowConfirmation(string playerID, int sacrificedPlayerCount, int cost, EventDelegate.Callback onConfirmed, EventDelegate.Callback onClose)
    {
        _onConfirmed = onConfirmed;
        OnClose = onClose;
        var playerData = SelfUserData.GetInstance().GetPlayer(playerID);

        //Setup UI
        _frame.ChangeDisplay(playerData);

        _labelConfirmation.text = string.Format (_textConfirmation, playerData.Name, sacrificedPlayerCount);
        _labelCost.text = UtilTextFormat.FormatNumber(cost);

        EventDelegate.Set(_buttonConfirm.OnFinished, this.ConfirmTraining);
        EventDelegate.Set(_buttonCancel.OnFinished, this.Close);
    }

    /// <summary>
    /// Hides through the base screen instead of calling Close, then runs the stored confirm
    /// callback.
    /// </summary>
    private void ConfirmTraining(){
        BaseScreen.GetBaseInstance().HidePopup();
        UtilGeneral.ExecuteCallback(ref _onConfirmed);
    }
}
}

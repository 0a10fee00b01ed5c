/*
 * Shows the result of a training for a player looked up by ID: its frame and a message naming it.
 * A single continue button closes the popup, and onClose is stored as the close handler.
 */
namespace TELVILIO
{
using UnityEngine;

public class PopupTrainingResult : SimpleExtendPopup<PopupTrainingResult> 
{
    /// <summary>
    /// Both {0} placeholders take the same player name.
    /// </summary>
    private const string _textResult = "[c][b243ff]{0}[-][/c]'s XP has increased.\nAll players who helped the training has decided to retire from e-sport to support [c][b243ff]{0}[-][/c] from behind.";

    [Header("Confirmation")]
    [SerializeField] private PlayerFrameDisplay _frame;
    [SerializeField] private UILabel _labelResult;

    [Header("Buttons")]
    [SerializeField] private ButtonTELVILIO _buttonContinue;

    private EventDelegate.Callback _onConfirmed;

    public static void ShowTrainingResult(string playerID, EventDelegate.Callback onClose)
    {
        var popup = ScreenShowPopup("Prefab UI/Popup Training Result");
        popup.ShowResult(playerID, onClose);
    }

    private void ShowResult(string playerID, EventDelegate.Callback onClose)
    {
        OnClose = onClose;
        var playerData = SelfUserData.GetInstance().GetPlayer(playerID);

        //Setup UI
        _frame.ChangeDisplay(playerData);

        _labelResult.text = string.Format (_textResult, playerData.Name);

        EventDelegate.Set(_buttonContinue.OnFinished, this.Close);
    }
}
}

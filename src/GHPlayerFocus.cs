/*
 * Shows a focus marker with name, stamina and lineup widgets over one chosen home-scene player.
 * Show stores the player controller and a callback. While a controller is stored, Update keeps the
 * marker under the player's pelvis, and ShowPopupProfile can pass the stored model and callback to
 * the blocking manager. Close releases the player, restores that player's own lineup label and
 * stops the camera follow. OnDisable calls Close, so deactivating this object also ends the focus.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHPlayerFocus : MonoBehaviour
    {

        public HomeBlockingManager BlockingManager;
        public Transform ScaleContainer;
        public Transform PlayerFocus;

        public UIWidget Widget;
        public UILabel NamePlayer;
        public BarVisual StaminaBar;
        public UILabel LineupLabel;

        private GHPlayerController _playerController;
        private EventDelegate.Callback _callback;

        /// <summary>
        /// These return an empty string and false while no player is focused; Close sets the
        /// controller back to null.
        /// </summary>
        public string CurrentPlayerID { get { return _playerController != null ? _playerController.Model.PlayerID : string.Empty; } }
        public bool IsShow { get { return _playerController != null; } }

        #region INIT

        private void Update()
        {
            if (IsShow)
                SyncFocusPosition(PlayerFocus, _playerController.Figure.Pelvis.position); //move with focus

        }

        public void Show(GHPlayerController playerController, int stamina, EventDelegate.Callback callback)
        {
            _playerController = playerController;
            _callback = callback;

            SyncFocusPosition(PlayerFocus, playerController.Figure.Pelvis.position);
            PlayerFocus.gameObject.SetActive(true);
            Widget.SetAnchor(playerController.Viewer.UIAnchor);

            NamePlayer.text = playerController.Model.Name;
            StaminaBar.ChangeDisplay(stamina);

            // GetLineupIndex returns -1 for a player outside the lineup, which hides the label.
            // Other players show a one-based position, so index 0 reads as 1.
            var index = SelfUserData.GetInstance().UserCharData.Team.GetLineupIndex(playerController.Model.PlayerID);
            if (index != -1)
            {
                LineupLabel.gameObject.SetActive(true);
                LineupLabel.text = string.Format("{0}", index + 1);
            }
            else
            {
                LineupLabel.gameObject.SetActive(false);
            }

            Widget.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }

        #endregion
        #region UPDATE UI

        public void UpdateStamina(int stamina)
        {
            StaminaBar.ChangeDisplay(stamina);
        }

        #endregion
        #region CLOSE

        public void ShowPopupProfile()
        {
            if (!IsShow)
            {
                Debug.LogWarning("_playerData is null.");
                return;
            }
            // The callback stored by Show is handed on to the profile popup.
            BlockingManager.ShowPopupProfile(_playerController.Model, _callback);
            CallbackPool.Activate();
        }

        public void Close()
        {
            if (_playerController != null)
            {
                _playerController.Info.ActiveLineupLabel();
                PlayerFocus.gameObject.SetActive(false);
                Widget.gameObject.SetActive(false);
                _playerController.GHController.GHCamera.FollowTarget(null);
                _playerController = null;
            }
        }

        /// <summary>
        /// Only acts while a player is focused. Passing false deactivates this object, which fires
        /// OnDisable and so Close, clearing the focused player.
        /// </summary>
        public void SetActivePlayerFocus(bool isActive)
        {
            if (_playerController != null)
            {
                gameObject.SetActive(isActive);
                PlayerFocus.gameObject.SetActive(isActive);
            }
        }
        #endregion


        #region HELPER
        private void SyncFocusPosition(Transform focus, Vector3 pelvisPosition)
        {
            // The height is dropped so the marker sits at y = 0 under the pelvis; a pelvis at (2,
            // 1.1, 5) puts it at (2, 0, 5).
            Vector3 pos = new Vector3(pelvisPosition.x, 0f, pelvisPosition.z);
            focus.position = pos;
        }
        #endregion

        private void OnDisable()
        {
            Close();
        }
    }
}

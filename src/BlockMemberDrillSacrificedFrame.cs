/*
 * Frame for a player chosen as a drill sacrifice, with a remove button that reports the player's
 * data ID through OnDismiss. Initialization is lazy, so UpdateView and SetViewActive may be called
 * in either order.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class BlockMemberDrillSacrificedFrame : MonoBehaviour {

        public PlayerFrameDisplay Frame;
        public ButtonTELVILIO ButtonRemove;

        public Action<string> OnDismiss;

        private GameObject _rootObject;
        private SelfUserPlayerData _playerData;
        private bool _isInitialized;

    	/// <summary>
    	/// Caches the component's own GameObject. Both public entry points run this on first use,
    	/// so no Unity lifecycle method is relied on.
    	/// </summary>
    	void Initialize()
        {
            _rootObject = gameObject;
            _isInitialized = true;
        }

        public void UpdateView(SelfUserPlayerData playerData)
        {
            if(!_isInitialized)
            {
                Initialize();
            }

            _playerData = playerData;
            Frame.ChangeDisplay(_playerData, true, false, false, null);

            EventDelegate.Set(ButtonRemove.OnFinished, OnButtonRemoveClicked);
        }

        void OnButtonRemoveClicked()
        {
            if (OnDismiss != null)
            {
                OnDismiss(_playerData.DataID);
            }
        }

        public void SetViewActive(bool isActive)
        {
            if (!_isInitialized)
            {
                Initialize();
            }

            _rootObject.SetActive(isActive);
        }
    }
}

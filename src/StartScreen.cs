/*
 * Controller for the entry scene. On Awake it registers itself as the static instance. On Start it
 * asks PlatformManager to initialize and loads the scene at build index 1 when that completes. The
 * permission popup is created lazily, inactive, under MainUI the first time Permission is read.
 */
namespace TELVILIO
{
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class StartScreen : MonoBehaviour
	{
		private static StartScreen Instance;

		public Transform MainUI;

		private PlatformManager _platformManager;

		public GameObject PermissionObject;
		private PopupPermission _permission;

		public static StartScreen GetInstance()
		{
			return Instance;
		}

		public PopupPermission Permission
		{
			get
			{
				// Built on first access from PermissionObject and cached, so later reads return
				// the same popup.
				if (_permission == null)
				{
					_permission = PopupPermission.GenerateInActivePopup(
						this.PermissionObject, this.MainUI);
				}
				return _permission;
			}
		}

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			_platformManager = PlatformManager.GetInstance();
			_platformManager.InitializePlatform(GoToLoadingScreen);
		}

		private void GoToLoadingScreen()
		{
			// Runs as the completion callback passed to InitializePlatform, so the next scene
			// loads only after platform setup reports back.
			SceneManager.LoadScene(1);
		}
	}
}

/*
 * Runs the startup flow as a small state machine. Once the loader has spawned, Initialize sets up
 * analytics and quality settings, and CheckLoading then dispatches on _progress. The states are
 * platform connection, the user-input step, login and the finish step. Each step's callback sets
 * the next state and calls CheckLoading again, so the flow advances only through these callbacks.
 * If no device token is stored, one is registered first, and both success and failure of that
 * registration move on.
 */
using UnityEngine;


namespace TELVILIO
{
	public class LoadingScreen : BaseExtendScreen<LoadingScreen>
	{

		public Transform    Panel;
        

        private const int   StateInitPlatform = 0;
        private const int   StateUserInput = 1;
		private const int   StateLoadLogin = 2;
		private const int   StateLoadFinish = 3;

		private int                          _progress;

		private PlatformManager              _platformManager;
    	private bool _skipUserInput;

        protected override void Start()
        {
            MainLoader.SpawnLoader(Initialize);
        }


        private void Initialize()
        {
			AnalyticManager.Initialize();

            // Initilize quality settings
            int quality = BasePersistenceSystem<DevicePersistenceSystem>.GetInstance().DevAuth.Quality;
			
            UtilQuality.SetQualitySettings(quality);

			// Get platform manager instance
			_platformManager = PlatformManager.GetInstance();

			// Start with logging in platform
			_progress = StateInitPlatform;

			CheckLoading();
        }

		private void CheckLoading()
		{
			switch (_progress)
			{
				// Connecting to platform
				case StateInitPlatform:
					ConnectPlatform(false);
					break;
				// Start loading from user input, click anywhere
				case StateUserInput:
					// ContinueOnClick moves straight to StateLoadLogin without waiting for
					// anything.
					ContinueOnClick();
					break;
				// Start login process
				case StateLoadLogin:
					DoLoginSequence();
					break;
				case StateLoadFinish:
					DoLoadFinish();
					break;
			}
		}
		
        /// <summary>
        /// skipUserInput true goes directly to login, while false passes through StateUserInput.
        /// The value is kept in _skipUserInput for the token-registration callbacks.
        /// </summary>
        public void ConnectPlatform(bool skipUserInput)
        {


			_skipUserInput = skipUserInput;

            // Connect to device token
            if (string.IsNullOrEmpty(SystemPersistence.GetInstance().Device.DevAuth.DeviceToken))
            {
            	RegisterDeviceToken();
            }
            else
            {
				_progress = (skipUserInput ? StateLoadLogin : StateUserInput);
              	CheckLoading();
            }
        }
		
		private void ContinueOnClick()
        {
            _progress = StateLoadLogin;
        	CheckLoading();
        }

		private void MatchUserOnClick()
		{
			ConfigDebug.IsDummyMatch = false;
			
			// Shares OnLoginSequenceFinished with DoLoginSequence, so both login paths end in the
			// finish step.
			LoginManager.DoMatchLoginSequence(OnLoginSequenceFinished);
		}

		private void OnAuthConnect()
		{
		    RegisterDeviceToken();
		}
		
		private void OnAuthFailed()
		{
		    RegisterDeviceToken();
		}
		
		private void RegisterDeviceToken()
		{
			// Register device toke
			_platformManager.RegisterDeviceToken(this, OnDeviceTokenRegistered, OnDeviceTokenFailed);
		}
		
		private void OnDeviceTokenRegistered()
		{
			_progress = (_skipUserInput ? StateLoadLogin : StateUserInput);
			CheckLoading();
		}
		
		/// <summary>
		/// A failed registration continues exactly like a successful one, so login is still
		/// attempted.
		/// </summary>
		private void OnDeviceTokenFailed()
		{
			_progress = (_skipUserInput ? StateLoadLogin : StateUserInput);
			CheckLoading();
		}

		public void DoLoginSequence()
        {
            LoginManager.DoLoginSequence(OnLoginSequenceFinished);
        }
        
		private void OnLoginSequenceFinished()
		{
			_progress = StateLoadFinish;
			CheckLoading();
		}

		private void DoLoadFinish()
		{
			// The session is resumed before either screen change.
			BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().Session.Resume();

			if (TutorialManager.IsInTutorial(TutorialID.MATCH))
			{
				ConfigDebug.IsDummyMatch = false;

				UtilScreen.ChangeScreen(EnumScreen.MatchLoadingScreen);

			}
			else
			{
                SelfUserCharData playerData = SelfUserData.GetInstance().UserCharData;

                // With no character data, IsDummyMatch is set to true. With character data, it is
                // set to false only during the FINISH tutorial; otherwise its earlier value is
                // kept.
                if(playerData != null)
                {
                    if(TutorialManager.IsInTutorial(TutorialID.FINISH))
                    {
                        ConfigDebug.IsDummyMatch = false;
                    }
                }
                else                
                {
                    ConfigDebug.IsDummyMatch = true;
                }
                UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
			}
		}
    }

}

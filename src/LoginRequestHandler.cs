/*
 * Signs the user in through three server actions: registering with a generated password, a
 * standard login with a given ID and password, and a login with fixed match-user credentials. Each
 * success path runs SyncSelfUserAccount before any auth is saved or the caller's callback runs.
 * That call loads the account into SelfUserData, sets the request session and starts server time.
 * A "#2004" error on standard login offers to recreate the account, which wipes device auth and
 * reconnects through the loading screen.
 */
using System;
using UnityEngine;


namespace TELVILIO
{
public class LoginRequestHandler
{
	public class RegisterLoginData : RequestManager.BaseActionData
	{
		public string GeneratedPasswd;
		public DeviceData.DeviceDataLog DeviceLog;
		public string LoginPlatform;
		public string LoginID;
	}

	public class RegisterUserResponseData : RequestManager.BaseReturnData
	{		
		public bool HasPrevUserAccount;
		
		public string UserID;
		public string SessKey;

		public string RandSeed;
		public int RandCount;
		public int ServerTime;
		public int BaseServerTime;
		public string ServerTimezone;
		
		public BaseUserAccountData UserAccount;
	}

	public class BaseLoginData : RequestManager.BaseActionData
	{
		public string GeneratedPasswd;

		public DeviceData.DeviceDataAuth DeviceAuth;
		public DeviceData.DeviceDataLog DeviceLog;
	}

	public class LoginCreateNewData : BaseLoginData
	{
		public bool IsGuest;
	}
	
	public class LoginData : BaseLoginData
	{
		public string UserID;
		public bool ForceLogin;
	}

	public class BaseLoginResponseData : RequestManager.BaseReturnData
	{
		public BaseUserAccountData UserAccount;
		
		public string SessKey;
		public int RandSeed;
		public int RandCount;
		public int ServerTime;
		public int BaseServerTime;
		public int ServerTimezone;
		public string Error;
	}

	public class CreateNewUserResponseData : BaseLoginResponseData
	{
		public bool						HasPrevUserAccount;
	}


	/// <summary>
	/// RecreateAccountText and CreateLabelText make up the "#2004" prompt on standard login, and
	/// MatchUserNotFound is the popup text for the match-user login.
	/// </summary>
	private const string RecreateAccountText			= "Your previous data is not found in this device.\nCreate a new one? ";

	private const string MatchUserNotFound				= "Match User Not Found";

	private const string CreateLabelText				= "Create";


	/// <summary>
	/// Built once on first use by ShowErrorAccount and reused for later popups.
	/// </summary>
	private static EventDelegate.Callback _recreateAccountCallback;

	//Register Login
	public static void RegisterLoginRequest(string generatedPassword, string loginID,
		string pushToken, string loginPlatform, Action callback)
	{
		DeviceData.DeviceDataLog deviceLog				= DeviceData.GetInstance().DevLog;
		// The push token is written onto the device log before the log goes out in the request.
		deviceLog.DeviceToken = pushToken;


		RegisterLoginData actData						= new RegisterLoginData();
		actData.LoginPlatform							= loginPlatform;
		actData.GeneratedPasswd							= generatedPassword;
		actData.DeviceLog								= deviceLog;
		actData.LoginID									= loginID;

		RequestManager.BaseRequestData reqData			= new RequestManager.BaseRequestData("register_login", actData);
		RequestManager.GetInstance().LoginRequest<CreateNewUserResponseData>
		(
			reqData, 
			response =>
			{
				SyncSelfUserAccount(response, generatedPassword);

				SystemPersistence syst		= SystemPersistence.GetInstance();
				// Saved after the sync, so SelfUserData.UserID already holds the ID the server
				// returned.
				syst.SetSelfUserAuth
				(
					SelfUserData.GetInstance().UserID,
					generatedPassword
				);
				
				UtilGeneral.ExecuteCallback(ref callback);
			}
		);
	}

	public static void LoginStandard(string userID, string password, EventDelegate.Callback callback)
	{
		LoginData actData						= new LoginData();
		actData.GeneratedPasswd					= password;
		actData.DeviceLog						= DeviceData.GetInstance().DevLog;
		actData.UserID							= userID;
		actData.ForceLogin						= true;

		// The password is stored in SelfUserData before the request is sent, and this path saves
		// no auth to SystemPersistence.
		SelfUserData.GetInstance().SetUserPassword(userID, password);

		RequestManager.BaseRequestData reqData	= new RequestManager.BaseRequestData("login_standard", actData);
		RequestManager.GetInstance().LoginRequest<BaseLoginResponseData>
		(
			reqData, 
			data =>
			{
				// Only the "#2004" code leads to the recreate prompt, and a response with any
				// other Error text goes on to the sync and the callback.
				if (!string.IsNullOrEmpty(data.Error) && data.Error.Equals("#2004"))
				{
					ShowErrorAccount(data);
				}
				else
				{
					SyncSelfUserAccount(data, password);
					UtilGeneral.ExecuteCallback(ref callback);
				}
			}
		);
	}
	public static void LoginMatchUser(EventDelegate.Callback callback)
	{
		LoginData actData						= new LoginData();
		string userID							= "<MATCH_USER_ID>";
		string password							= "<MATCH_USER_PASSWORD>";
		actData.GeneratedPasswd					= password;
		actData.DeviceLog						= DeviceData.GetInstance().DevLog;
		actData.UserID							= userID;
		actData.ForceLogin						= true;

		SelfUserData.GetInstance().SetUserPassword(userID, password);

		RequestManager.BaseRequestData reqData	= new RequestManager.BaseRequestData("login_standard", actData);
		RequestManager.GetInstance().LoginRequest<BaseLoginResponseData>
		(
			reqData, 
			response =>
			{
				// Here "#2004" shows a blocking popup and the callback is never run.
				if (!string.IsNullOrEmpty(response.Error) && response.Error.Equals("#2004"))
				{
					string errorTxt	= MatchUserNotFound;
					MainLoader.ShowPopupSystemBlocking("Error", errorTxt, "OK");
				}
				else
				{
					SyncSelfUserAccount(response, password);

					SelfUserData selfUsr		= SelfUserData.GetInstance();
					SystemPersistence syst		= SystemPersistence.GetInstance();
					// Auth is saved from SelfUserData, which the sync just filled, using
					// SetUserAuth rather than the SetSelfUserAuth used on register.
					syst.SetUserAuth
					(
						selfUsr.UserID,
						selfUsr.Password
					);
				
					UtilGeneral.ExecuteCallback(ref callback);
				}
			}
		);
	}


	private static void ShowErrorAccount(BaseLoginResponseData data)
	{
		string confirmTxt	= RecreateAccountText;
		if (_recreateAccountCallback == null)
		{
			_recreateAccountCallback = RecreateAccount;
		}
		MainLoader.ShowPopupSystem("Error", confirmTxt,
			CreateLabelText, _recreateAccountCallback);
	}

	/// <summary>
	/// Clears stored device auth and calls UtilGeneral.DestroyInstance before asking the loading
	/// screen to connect the platform again with true.
	/// </summary>
	private static void RecreateAccount()
	{
		SystemPersistence.GetInstance().DeleteDeviceAuth();
		UtilGeneral.DestroyInstance();
		BaseExtendScreen<LoadingScreen>.GetInstance().ConnectPlatform(true);
	}

	/// <summary>
	/// SetUserData fills SelfUserData with the account, SetUserSession gives RequestManager the
	/// user ID and session key, and UtilTime starts from the server time and timezone.
	/// </summary>
	private static void SyncSelfUserAccount(BaseLoginResponseData response, string generatedPassword)
	{
		SelfUserData.GetInstance().SetUserData(generatedPassword, response.UserAccount, response.ServerTime);
		RequestManager.GetInstance().SetUserSession(response.UserAccount.UserID, response.SessKey);
		UtilTime.Initialize(response.ServerTime, response.ServerTimezone);
	}
}}

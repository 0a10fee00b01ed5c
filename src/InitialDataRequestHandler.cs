/*
 * Requests starting data with the "initialdata.get" action and, on reply, loads it into the config
 * and user singletons before running the caller's callback. The callback sits in one static field,
 * so a second request made before the reply replaces it.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;


namespace TELVILIO
{
public class InitialDataRequestHandler
{
	public class ProfileInitialData : RequestManager.ActionData
	{
		public int DataVersion;
	}

	public class InitialReturnData : RequestManager.BaseReturnData
	{
		public JToken DynamicConfig;
		public JToken UserDetails;
		public JToken ConfigData;
	}



	private static EventDelegate.Callback OnComplete;



	
	public static void GetUserInitialData(EventDelegate.Callback callback)
	{
		OnComplete = callback;

		ProfileInitialData actData = new ProfileInitialData();
		
		RequestManager.GetInstance().ActionRequest<InitialReturnData>("initialdata.get", 
			actData,
			OnGetUserInitialData
		);
	}
	private static void OnGetUserInitialData(InitialReturnData response)
	{
		// ConfigData may be absent and is then skipped, while the other two tokens are synced
		// without a null check.
		if (response.ConfigData != null)
			BaseInstanceSystem<SystemData>.SyncDataWithJson(response.ConfigData);
		BaseInstanceSystem<SystemDynamic>.SyncDataWithJson(response.DynamicConfig);
		
		SelfUserData.GetInstance().SyncWithJson(response.UserDetails);
		SystemDynamic.GetInstance().CheckMissionEventAvailability();

		HomeAdditionalInfo.GetInstance().SyncUserPellano();



		UtilGeneral.ExecuteCallback(ref OnComplete);
	}
}}

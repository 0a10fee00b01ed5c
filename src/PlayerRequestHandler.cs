/*
 * Spends currency to reveal one random potential or unlock all potentials of a player, through
 * "player.unlock_randompotential" and "player.unlock_allpotential". Both requests share one static
 * callback field. It is set before the request and run after the reply handler copies the server's
 * new balance into SelfUserData and updates the player's potentials.
 */
namespace TELVILIO
{
public class PlayerRequestHandler
{
    #region Requests
    public class UnlockPotentialRequestData : RequestManager.ActionData
    {
        public string                       PlayerID;
    }

    public class UnlockPotentialReturnData : RequestManager.BaseReturnData
    {
        public string PlayerID;
        public int BCoins;
        
        public string RevealPotential;
        public int RevealedTime;
    }

    public class UnlockAllReturnData : RequestManager.BaseReturnData
    {
        public string PlayerID;
        public int Gems;
    }
    #endregion



    /// <summary>
    /// Shared by both requests, so a new request replaces a callback that is still waiting.
    /// </summary>
    private static EventDelegate.Callback _requestCallback;
    
    
    
    public static void UnlockRandomPotential(string playerID, EventDelegate.Callback callback)
    {
        UnlockPotentialRequestData actData = new UnlockPotentialRequestData();
        actData.PlayerID    = playerID;
        _requestCallback    = callback;
        
		RequestManager.GetInstance().ActionRequest<UnlockPotentialReturnData>
		(
            "player.unlock_randompotential", 
			actData,
			OnUnlockRandomPotential
		);
    }
    private static void OnUnlockRandomPotential(UnlockPotentialReturnData data)
    {
        SelfUserData            selfUsr = SelfUserData.GetInstance();
        SelfUserPlayerData      player  = selfUsr.GetPlayer(data.PlayerID);
    
        player.Potential.AddRevealed(data.RevealPotential, data.RevealedTime);
        // The server returns the new balance, so the cost is the old minus the new: 500 before and
        // 450 returned give 50, which is shown on the home screen.
        int BCoinsReduce        = selfUsr.UserCharData.BCoins - data.BCoins;
        selfUsr.UserCharData.BCoins = data.BCoins;
        
        HomeScreen scrHome  = BaseExtendScreen<HomeScreen>.GetInstance();
        // The home screen may not exist, so the reward display is only updated when its instance
        // is not null.
        if (BaseExtendScreen<HomeScreen>.GetInstance() != null)
        {
            scrHome.Controller.SetRewardData(0, BCoinsReduce, 0);
        }
        
        UtilGeneral.ExecuteCallback(ref _requestCallback);
    }

    
    public static void UnlockAllPotential(string playerID, EventDelegate.Callback callback)
    {
        // Unlock-all reuses the random-potential request type and sends only the player ID.
        UnlockPotentialRequestData actData = new UnlockPotentialRequestData();
        actData.PlayerID    = playerID;
        _requestCallback    = callback;
        
        RequestManager.GetInstance().ActionRequest<UnlockAllReturnData>
		(
            "player.unlock_allpotential", 
			actData,
			OnUnlockAllPotential
		);
    }
    private static void OnUnlockAllPotential(UnlockAllReturnData data)
    {
        SelfUserData            selfUsr = SelfUserData.GetInstance();
        SelfUserPlayerData      player  = selfUsr.GetPlayer(data.PlayerID);
        
        player.Potential.UnlockAll();
        selfUsr.UserCharData.Gems   = data.Gems;
        
        // PotentialView is lowered by one for each unlock-all but never goes below zero.
        if (selfUsr.UserCharData.AdditionalData.PotentialView > 0)
            selfUsr.UserCharData.AdditionalData.PotentialView--;
        
        UtilGeneral.ExecuteCallback(ref _requestCallback);
    }
}}

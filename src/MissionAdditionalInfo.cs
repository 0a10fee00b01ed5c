/*
 * Keeps the outcome of the latest mission match in one lazily created shared instance.
 * ProcessMatchResult copies stage and unlock data, takes chest and reward data only on a win, and
 * stores expired weapons only when that list has entries, then passes the win flag to
 * HomeAdditionalInfo.
 */
using System.Collections.Generic;

namespace TELVILIO
{
public class MissionAdditionalInfo
{
    private static MissionAdditionalInfo Instance;
    public string StageID;
	public string ChestReward;
	public int ChestIndex;
    public Dictionary<string, BaseReward[]> ClearReward;
    public List<BaseReward> AllReward;
    public string UnlockWorld;
    public string UnlockStage;
 
    public List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> ExpiredPlayerWeapon;
    
    public MissionAdditionalInfo ()
    {
        StageID = string.Empty;
		ChestReward = string.Empty;
		ChestIndex = 0;
        ClearReward = null;
        AllReward = null;
        ExpiredPlayerWeapon = null;
    }

    /// <summary>
    /// Creates the instance on the first call, and later calls return that same object.
    /// </summary>
    public static MissionAdditionalInfo GetInstance()
    {
        if (Instance == null)
        {
            Instance = new MissionAdditionalInfo();
        }
        return Instance;
    }

    public void ProcessMatchResult(MissionRequestHandler.MissionResult result, List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> expiredPlayerWeapon)
    {
        StageID = result.StageID;
        UnlockWorld = result.UnlockWorld;
        UnlockStage = result.UnlockStage;

        // A draw counts as a loss, so 2–2 gives false and the reward fields keep their earlier
        // values.
        bool isWin = result.ScoreTeam > result.ScoreOpp;
        if (isWin)
        {
			if(result.RandomReward!=null){
				ChestReward = result.RandomReward.ChestID;
				ChestIndex = result.RandomReward.ChestIndex;
			}
			else{
				ChestIndex = 0;
				ChestReward = string.Empty;
			}
            ClearReward = result.ClearReward;
            AllReward = result.RewardReturn.ItemReward;
        }

        // An empty list leaves ExpiredPlayerWeapon as it was, which may be a previous match's
        // list.
        if (expiredPlayerWeapon.Count > 0)
        {
            ExpiredPlayerWeapon = expiredPlayerWeapon;
        }

        // Runs for wins and losses alike.
        HomeAdditionalInfo.GetInstance().ProcessMissionMatchResult(isWin);
    }
}
}

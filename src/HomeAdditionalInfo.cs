using System.Collections.Generic;

namespace TELVILIO
{
    /// <summary>
    /// 홈으로 돌아가는 시점에 애니메이션이나 컷씬을 출력하기 위한 데이터를 저장
    /// HomeAccessor에서 홈으로 영입 직전시
    /// </summary>
    public class HomeAdditionalInfo
    {
        private static HomeAdditionalInfo Instance = null;

        public List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> ExpiredPlayerWeapon = null;        // 방금 완료한 매치에서 그날 처음 소모된 캐릭터 무기 리스트

        public bool NewChest = false;
        public int NewBoxIdx = -1;
        public string NewBoxType = null;

        // 랭크 매치에서 획득한 정보
        public int MMRIncrease = 0;
        public int MMRValueInitial = 0;
        public int CashIncrease = 0;

        // 레벨 업 정보
        public List<SelfUserPlayerData> LevelUpPlayerList = null;

        // 시즌 증정 보상
        public BaseRewardClaim SeasonReward = null;

        // 보상 정보
        public List<BaseReward> BoxRewardData = null;
        public List<BaseReward> LoginRewardData = null;
        public List<BaseReward> AchievementRewardData = null;

        // 매치 컵 정보
        public int BarCountIncrease;
        public int BarCountInitial = -1;
        public string CupID;
        public bool IsWinCup = false;
        public BaseReward CupWinReward = null;

        public bool IsAfterMatch = false;
        public MatchRoomManager.MatchType LastMatchType;         // 마지막 경기 모드
        public bool IsWinLastMatch = false;         // 마지막 경기 승리 여부
        public bool AfterSecondMatch = false;       // 두번째 매치 후 상태
        public bool FirstWeaponExpired = false;     // 무기 상자를 켰을 때 트리거

        public List<string> PlayerDismissList = new List<string>();       // 방출된 플레이어 리스트
        public List<string> PlayerGachaList = new List<string>();          // 충원된 플레이어 리스트

        public HashSet<string> PlayerCostumeUpdateList = new HashSet<string>(); // 스킨 뽑혀서 보여줘야 할 캐릭터 ID

        public bool IsLineUpChange = false;         // 라인업이 변경 되었는지


        // 게임하우스용 데이터임
        public Dictionary<string, UserFurnitureData> TempUserFurniture = new Dictionary<string, UserFurnitureData>();
        public Dictionary<string, UserPellaNoRoomData> TempUserRoom = new Dictionary<string, UserPellaNoRoomData>();
        public string TempUserBaseRoomWallID = string.Empty;  // 메인 공간의 벽지 ID
        public string TempUserBaseRoomFloorID = string.Empty; // 메인 공간의 바닥재 ID
        public int LastExpansion;

        public Dictionary<string, int> TempNewFloorPaint = new Dictionary<string, int>();

        public bool IsStoppedTimeRewardBox = false;     // 시간보상정지 컷씬재생여부트리거

        public HomeAdditionalInfo()
        {
            ExpiredPlayerWeapon = null;
            NewBoxIdx = -1;
            BarCountInitial = -1;
            MMRIncrease = 0;
            LevelUpPlayerList = null;
            SeasonReward = null;
            BoxRewardData = null;
            LoginRewardData = null;
            AfterSecondMatch = false;
            PlayerDismissList = new List<string>();
            PlayerGachaList = new List<string>();
            PlayerCostumeUpdateList = new HashSet<string>();
            IsLineUpChange = false;
            TempUserFurniture = new Dictionary<string, UserFurnitureData>();
            TempUserRoom = new Dictionary<string, UserPellaNoRoomData>();
            TempNewFloorPaint = new Dictionary<string, int>();

            TempUserBaseRoomWallID = string.Empty;
            TempUserBaseRoomFloorID = string.Empty;

            IsStoppedTimeRewardBox = false;
        }

        /// <summary>
        /// The instance is created lazily on the first call. The same instance holds results across
        /// matches, since nothing here resets it.
        /// </summary>
        public static HomeAdditionalInfo GetInstance()
        {
            if (Instance == null)
            {
                Instance = new HomeAdditionalInfo();
            }

            return Instance;
        }

        /// <summary>
        /// 랭크 매치 결과를 저장하고 MMR 변화량과 획득 캐시를 계산
        /// </summary>
        /// <param name="isWin"></param>
        /// <param name="expiredPlayerWeapon"></param>
        /// <param name="previousMMR"></param>
        public void ProcessRankedMatchResult(bool isWin, List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> expiredPlayerWeapon, int previousMMR)
        {
            ProcessMatchResult(MatchRoomManager.MatchType.Ranked, isWin, expiredPlayerWeapon);

            MMRValueInitial = previousMMR;
            // This reads the MMR already stored in user data, so call it after the new rating is
            // applied. Example: previousMMR 1200 and a current value of 1185 give MMRIncrease -15.
            MMRIncrease = SelfUserData.GetInstance().UserCharData.MMRData.Value - MMRValueInitial;

            // 승패 여부에따라 캐시 증가
            ConfRankMatch rankMatchConfig = BaseInstanceSystem<SystemStatic>.GetInstance().RankMatch;
            // Cash is overwritten, not added, so only the last match's reward is kept, unlike
            // BarCountIncrease, which accumulates.
            int cashIncrease = isWin == false ? rankMatchConfig.Reward.Lose.GCash : rankMatchConfig.Reward.Win.GCash;
            CashIncrease = cashIncrease;

            SelfUserData userData = SelfUserData.GetInstance();
            if (userData.UserCharData.Tutorial.Parallel.Contains(11) == false && userData.UserCharData.Tutorial.Progress > 3)
            {
                // This is only ever set to true in this class. Nothing here clears it.
                AfterSecondMatch = true;
            }
        }

        public void ProcessSessionBoxFromMatch(int barIncrease)
        {
            // 매치를 끝낸 시점의 상자 개방을 위한 상자 갯수와 개봉 되야 하는 머터리얼 갯수 확보
            if (barIncrease > 0)
            {
                BarCountIncrease += barIncrease;
                // BarCountInitial stays -1 until the first positive increase, so the starting
                // count is read once, before later matches add to it. Example: increases of 2 then
                // 3 give BarCountIncrease 5, with BarCountInitial taken on the first call.
                // Increases of zero or less are ignored. This reads SessionBox[0], so the
                // inventory needs at least one session box.
                if (barIncrease > 0 && BarCountInitial < 0)
                {
                    UserInventoryData inventory = SelfUserData.GetInstance().UserInventory;
                    BarCountInitial = inventory.SessionBox[0].BarCount;
                }
            }
        }

        public void ProcessCupMatchResult(bool isWin, List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> expiredPlayerWeapon, string cupID, int cashIncrease)
        {
            ProcessMatchResult(MatchRoomManager.MatchType.Cup, isWin, expiredPlayerWeapon);

            CupID = cupID;
            CashIncrease = cashIncrease;
        }

        public void ProcessMissionMatchResult(bool isWin)
        {
            // An empty list is passed, so a mission match never touches ExpiredPlayerWeapon.
            List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> expiredBullet = new List<KeyValuePair<string, UserInventoryData.InventoryWeapon>>();
            ProcessMatchResult(MatchRoomManager.MatchType.Mission, isWin, expiredBullet);
        }

        /// <summary>
        /// 매치 결과가 있을 때만 후처리를 해줌
        /// 소모된 무기가 없을 때는 null을 유지해서 UI 처리가 없도록 할 것
        /// 타입 프로퍼티만 공통으로 설정함
        /// </summary>
        /// <param name="matchType"></param>
        /// <param name="isWin"></param>
        /// <param name="expiredPlayerWeapon"></param>
        private void ProcessMatchResult(MatchRoomManager.MatchType matchType, bool isWin, List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> expiredPlayerWeapon)
        {
            IsAfterMatch = true;
            LastMatchType = matchType;
            IsWinLastMatch = isWin;

            // Only a non-empty list replaces the stored one. An empty list leaves
            // ExpiredPlayerWeapon as it was (null if nothing was stored), so no expired-weapon UI
            // is triggered. A null list throws here.
            if (expiredPlayerWeapon.Count > 0)
            {
                ExpiredPlayerWeapon = expiredPlayerWeapon;
            }
        }

        public void ProcessCupWinResult(string cupID, BaseReward reward)
        {
            CupID = cupID;
            IsWinCup = true;
            CupWinReward = reward;
        }

        /// <summary>
        /// 경험치 정산 연출을 위한 데이터 저장
        /// 홈으로 돌아가면서 지연된 경험치 처리를 진행
        /// </summary>
        public void ProcessClaimPendingExp(List<SelfUserPlayerData> beforePlayerList)
        {
            // An empty list keeps the previous LevelUpPlayerList, which is null by default.
            if (beforePlayerList.Count > 0)
            {
                LevelUpPlayerList = beforePlayerList;
            }
        }

        /// <summary>
        /// 시즌 보상 연출을 위한 데이터 저장
        /// </summary>
        public void ProcessSeasonReward(BaseRewardClaim reward)
        {
            SeasonReward = reward;
        }

        /// <summary>
        /// 게임하우스 전용 데이터 Copy
        /// </summary>
        private void SyncFurniture()
        {
            TempUserFurniture.Clear();
            NewUserPellano ug = SelfUserData.GetInstance().UserPellano;

            foreach (var f in ug.FurnitureList)
            {
                // Entries are cloned, so later edits to the live house don't change this copy. The
                // Clear above drops entries removed since the last sync.
                TempUserFurniture[f.Key] = f.Value.Clone();
            }
        }

        private void SyncRoom()
        {
            TempUserRoom.Clear();
            NewUserPellano ug = SelfUserData.GetInstance().UserPellano;

            foreach (var r in ug.RoomList)
            {
                TempUserRoom[r.Key] = r.Value.Clone();
            }
        }

        private void SyncBaseRoomPaints()
        {
            TempUserBaseRoomWallID = SelfUserData.GetInstance().UserPellano.BaseRoomWallID;
            TempUserBaseRoomFloorID = SelfUserData.GetInstance().UserPellano.BaseRoomFloorID;
        }

        /// <summary>
        /// 이 메서드가 리셋되기 전에 정보를 얻어가야 함
        /// </summary>
        private void SyncLevelExpansion()
        {
            // This must run before the house's expansion level changes, since this field is the
            // only copy of the old level.
            LastExpansion = SelfUserData.GetInstance().UserPellano.ExpansionLevel;
        }

        private void ResetFloorPaint()
        {
            TempNewFloorPaint.Clear();
        }

        public void AddNewFloorPaint(string id)
        {
            if (!TempNewFloorPaint.ContainsKey(id))
            {
                // Counts how many times each id is added. Adding "a" twice gives
                // TempNewFloorPaint["a"] = 2.
                TempNewFloorPaint[id] = 0;
            }
            TempNewFloorPaint[id]++;
        }

        public void SyncUserPellano()
        {
            SyncBaseRoomPaints();
            SyncRoom();
            SyncFurniture();
            SyncLevelExpansion();
            // This runs last, so new floor paint counts start over from each snapshot.
            ResetFloorPaint();
        }
    }

    // 포지션 값 저장 클래스
    public class PositionData
    {
        public float X;
        public float Y;

        public PositionData() { }

        public PositionData(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}

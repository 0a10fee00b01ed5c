namespace TELVILIO
{
    /// <summary>
    /// Screen ids. Each value is the scene index of ConstScreen, because callers cast it to int
    /// and compare it with the scene indices kept by ScreenData. A second name for the same scene
    /// shares its number.
    /// </summary>
    public enum EnumScreen
    {
        HomeScreen = ConstScreen.ScreenHome,
        Home_Screen = ConstScreen.ScreenHome,
        /// <summary>
        /// The screen a new user's first start loads: the intro (see TutorialID.MATCH).
        /// </summary>
        MatchLoadingScreen = ConstScreen.ScreenIntro,
        ScoutScreen = ConstScreen.ScreenRecruit,
        /// <summary>
        /// The mission team setup opens the tactic screen, which then hands back to the mission
        /// screen as the screen before it.
        /// </summary>
        TacticScreen = ConstScreen.ScreenTactic,
        TEAM_TACTIC = ConstScreen.ScreenTactic,
        MissionDetailScreen = ConstScreen.ScreenTactic,
        /// <summary>
        /// The drill is a tab of the member list screen.
        /// </summary>
        MemberListScreen = ConstScreen.ScreenMember,
        DrillScreen = ConstScreen.ScreenMember,
        ShopScreen = ConstScreen.ScreenShop,
        LeaderboardScreen = ConstScreen.ScreenLeaderboard,
        RankRewardScreen = ConstScreen.ScreenReward,
        RANKED_REWARDS = ConstScreen.ScreenReward,
        WarehouseScreen = ConstScreen.ScreenWarehouse,
        Intro1 = ConstScreen.ScreenIntro,
        Mission = ConstScreen.ScreenMission,
        /// <summary>
        /// The team setup popup is opened over the mission screen.
        /// </summary>
        TEAM_SETUP = ConstScreen.ScreenMission,
    }
}

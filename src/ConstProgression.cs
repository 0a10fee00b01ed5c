/*
 * Tutorial and progression step ids. The values are not declared in numeric order: 0 to 10, then
 * TutorialFinish at 20, then 11 to 13, and 14 to 19 are unused here.
 */
namespace TELVILIO
{
    public class ConstProgression
    {
        public const int Start = 0;
        public const int GachaSection = 1;
        public const int TacticLineUpSection = 2;
        public const int PlaySection = 3;
        public const int RewardBoxUnlock = 4;
        public const int SpeedUpRewardBox = 5;
        public const int TacticWeaponCardSection = 6;

        public const int EditPellano = 7; //Equip An Item Inside GH
        public const int PellanoIncrease = 8; //Increase GH When Grid is Full

        public const int TutorialMission = 9;
        public const int TutorialMissionFinish = 10;

        /// <summary>
        /// 20 is above every other step, so a comparison such as step &gt;= TutorialFinish holds
        /// only for it.
        /// </summary>
        public const int TutorialFinish = 20;

        public const int SessionBoxIncrease = 11;
        public const int WeaponExpired = 12;
        public const int SessionBoxClaim = 13;
    }
}

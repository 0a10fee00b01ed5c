/*
 * Holds match tuning values as compile-time constants, plus one table of group splits keyed by
 * team size. Public const values are copied into every assembly that reads them when it is
 * compiled, so changing one here means rebuilding those callers too. The table is static readonly,
 * which fixes only its reference: the dictionary and its arrays can still be changed at runtime.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConstMatch
    {
        /// <summary>
        /// At 0.03 seconds per tick, one second holds about 33.3 ticks, and the 90 second
        /// RoundDuration below spans 3000 ticks.
        /// </summary>
        public const float SecondsPerTick = 0.03f;

        public const float RoundDuration = 90f;

        public const float TraitAnimDuration = 1.5f;

        public const float Gravity = -17.4f;

        public const float JumpVelocity = 4.7f;

        public const float PlayerAnimSpeed = 1.33f;

        public const float PlayerRadius = 0.45f;

        public const float PlayerHeight = 1.5f;

        public const float BaseMoveSpeed = 5.6f;

        public const float TurnRate = 640f;

        public const float ViewDegree = 45f;

        /// <summary>
        /// Paired with MaxSpeedMod as the two ends of a 0.7 to 1.1 span, with the smaller value in
        /// the Min name.
        /// </summary>
        public const float MinSpeedMod = 0.7f;

        public const float MaxSpeedMod = 1.1f;

        public const float DefuseSpeedMod = 1f;

        public const float ShootSpeedMod = 0.4f;

        public const float FallbackSpeedMod = 0.8f;

        public const float FallbackSlowMod = 0f;

        public const float ForceJump = 0.5f;

        /// <summary>
        /// FollowingMinDist 2 and FollowingMaxDist 3 leave a one-unit band, and both sit below
        /// LeadingMaxDist 5.
        /// </summary>
        public const float FollowingMinDist = 2f;

        public const float FollowingMaxDist = 3f;

        public const float LeadingMaxDist = 5f;

        public const float FollowingSlowdown = 0.6f;

        public const float FollowingSpeedup = 1.1f;

        public const float LeadingSlowdown = 0.2f;

        public const float ShiftLimit = 0.2f;

        public const float ShiftMin = 5f;

        public const float ShiftMax = 9f;

        public const float ShiftDegMin = 45f;

        public const float ShiftDegMax = 90f;

        public const float SoundMoveRange = 6f;

        public const float ShootDistanceBuffer = 0.5f;

        public const float ReflexAimBase = 0.1f;

        public const float ChangeWeaponDelay = 0.1f;

        public const float FacingShootBuffer = 10f;

        public const float FacingKnifeBuffer = 30f;

        public const float MoveRerouteBuffer = 0.5f;

        public const float BombExplodeTime = 35f;

        public const float DefuseRushTime = 8f;

        public const int DefaultHealth = 100;

        public const float CheckSightDelay = 0.5f;

        public const float BattleTagExpire = 2f;

        /// <summary>
        /// Kept as a square, so 100 matches a plain distance of 10 when compared with squared
        /// distances, and KnifeAttractLimitSqr 25 likewise matches 5.
        /// </summary>
        public const float RerouteLimitSqr = 100f;

        public const float KnifeAttractLimitSqr = 25f;

        public const float KnifeAttractSurpress = 0.5f;

        /// <summary>
        /// Every Start/End pair from here through BattleDelayStart/End, and the grenade Min/Max
        /// distances, holds the smaller value first.
        /// </summary>
        public const float BattleGrenadeInitialStart = 0.2f;

        public const float BattleGrenadeInitialEnd = 0.7f;

        public const float BattleGrenadeFailDelay = 2f;

        public const float BattleGrenadeSuccessDelay = 5f;

        public const float BattleGrenadeMinDistance = 10f;

        public const float BattleGrenadeMaxDistance = 20f;

        public const float BattleJumpInitialStart = 0.5f;

        public const float BattleJumpInitialEnd = 0.7f;

        public const float BattleJumpCycleStart = 1f;

        public const float BattleJumpCycleEnd = 1.2f;

        public const float BattleCrouchInitialStart = 0.5f;

        public const float BattleCrouchInitialEnd = 1f;

        public const float BattleCrouchCycle = 2.5f;

        public const float BattleCrouchDurationStart = 0.5f;

        public const float BattleCrouchDurationEnd = 2f;

        public const float BattleCrouchSpeed = 0.5f;

        public const float BattleStrafeInitialStart = 1f;

        public const float BattleStrafeInitialEnd = 2f;

        public const float BattleStrafeCycleStart = 1.3f;

        public const float BattleStrafeCycleEnd = 1.6f;

        public const float BattleStrafeDuration = 1f;

        public const float CampCancelTriggerStart = 1f;

        public const float CampCancelTriggerEnd = 5f;

        public const float FavWeaponMod = 1.1f;

        public const float HeadshotRifle = 0.15f;

        public const float HeadshotSMG = 0.1f;

        public const float HeadshotShotgun = 0.25f;

        public const float HeadshotSniper = 0.5f;

        public const float HeadshotPistol = 0.3f;

        public const float HeadshotDamageMultiplier = 3f;

        public const float BackstabDamageMultiplier = 2f;

        public const float RandomShootDegree = 10f;

        public const float ExplosiveThrowTime = 0.75f;

        public const float ExplosiveThrowDelay = 0.225f;

        public const float BattleDelayStart = 0f;

        public const float BattleDelayEnd = 0.5f;

        public const float HotspotStareDuration = 1f;

        public const float GroupSplitTime = 2.5f;

        public const float InitialSplitDelay = 5f;

        /// <summary>
        /// Maps a member count to every way of splitting that many members into groups. Each inner
        /// array lists group sizes in non-increasing order and sums to the key, for example 5 as
        /// {3, 1, 1}. For each key, entries run from one group up to all singles, ordered by group
        /// count: 5 has 7 splits with 1, 2, 2, 3, 3, 4 and 5 groups. Only keys 2 to 5 exist, so
        /// reading any other count with the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, int[][]> GroupFormation = new Dictionary<int, int[][]>
        {
            {
                5,
                new int[7][]
                {
                    new int[1] { 5 },
                    new int[2] { 4, 1 },
                    new int[2] { 3, 2 },
                    new int[3] { 2, 2, 1 },
                    new int[3] { 3, 1, 1 },
                    new int[4] { 2, 1, 1, 1 },
                    new int[5] { 1, 1, 1, 1, 1 }
                }
            },
            {
                4,
                new int[5][]
                {
                    new int[1] { 4 },
                    new int[2] { 2, 2 },
                    new int[2] { 3, 1 },
                    new int[3] { 2, 1, 1 },
                    new int[4] { 1, 1, 1, 1 }
                }
            },
            {
                3,
                new int[3][]
                {
                    new int[1] { 3 },
                    new int[2] { 2, 1 },
                    new int[3] { 1, 1, 1 }
                }
            },
            {
                2,
                new int[2][]
                {
                    new int[1] { 2 },
                    new int[2] { 1, 1 }
                }
            }
        };
    }
}

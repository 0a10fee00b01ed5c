/*
 * Describes one notable kill for the kill feed. The constructor is private, so GetItem is the only
 * way to build one. GetItem maps first blood, knife use and streak count to a KillType and returns
 * null when the kill is not notable, so callers must handle null. The Type field is what
 * subclasses such as the multi-kill item switch on.
 */
namespace TELVILIO
{
    public class SpecialKillFeedItemData
    {
        public PlayerController Killer;
        public PlayerController Death;
        public KillType Type;

        private SpecialKillFeedItemData(PlayerController killer, PlayerController death, KillType killType)
        {
            Killer = killer;
            Death = death;
            Type = killType;
        }

        /// <summary>
        /// First blood takes priority over the streak count. For example, isFirstBlood with isKnife
        /// and numKill 3 gives FirstBloodKnife, not TripleKillKnife.
        /// </summary>
        public static SpecialKillFeedItemData GetItem(PlayerController killer, PlayerController death, int numKill, bool isKnife, bool isFirstBlood)
        {
            KillType type = KillType.None;

            if (isFirstBlood)
            {
                if (isKnife)
                {
                    type = KillType.FirstBloodKnife;
                }
                else
                {
                    type = KillType.FirstBlood;
                }
            }
            else
            {
                // A streak count of 1 is notable only with a knife. A count of 1 without a knife,
                // or 0, negative or above 5, leaves None. For example, numKill 6 returns null.
                switch (numKill)
                {
                    case 1:
                        if (isKnife)
                        {
                            type = KillType.KnifeKill;
                        }
                        break;
                    case 2:
                        if (isKnife)
                        {
                            type = KillType.DoubleKillKnife;
                        }
                        else
                        {
                            type = KillType.DoubleKill;
                        }
                        break;
                    case 3:
                        if (isKnife)
                        {
                            type = KillType.TripleKillKnife;
                        }
                        else
                        {
                            type = KillType.TripleKill;
                        }
                        break;
                    case 4:
                        if (isKnife)
                        {
                            type = KillType.QuadKillKnife;
                        }
                        else
                        {
                            type = KillType.QuadKill;
                        }
                        break;
                    case 5:
                        if (isKnife)
                        {
                            type = KillType.AceKillKnife;
                        }
                        else
                        {
                            type = KillType.AceKill;
                        }
                        break;
                }
            }

            if (type == KillType.None)
            {
                return null;
            }

            return new SpecialKillFeedItemData(killer, death, type);
        }

        /// <summary>
        /// None is the initial value in GetItem and means "not special". Each streak type has a
        /// plain and a knife variant.
        /// </summary>
        public enum KillType
        {
            None,
            FirstBlood,
            DoubleKill,
            TripleKill,
            QuadKill,
            AceKill,
            KnifeKill,
            FirstBloodKnife,
            DoubleKillKnife,
            TripleKillKnife,
            QuadKillKnife,
            AceKillKnife,
        }
    }
}

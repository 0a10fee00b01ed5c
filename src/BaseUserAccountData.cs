/*
 * Holds the serializable account fields for a user, with a nested ban flag and reason, and keeps
 * Created and LastLogin as integers.
 */
using System;

namespace TELVILIO
{
    [Serializable]
    public class BaseUserAccountData
    {
        public string UserID;
        public BanStatus BannedStatus;
        public bool IsGuest;
        public int CustomServer;

        public string UserName;
        public int Created;
        public int LastLogin;

        public class BanStatus
        {
            public bool Status;
            public string Reason;
        }
    }
}

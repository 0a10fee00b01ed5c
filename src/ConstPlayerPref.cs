
namespace TELVILIO
{
    public class ConstPlayerPref
    {
        #region Device
        /// <summary>
        /// Device Authentication (Generated randomly)
        /// </summary>
        public const string DeviceAuth = "DeviceAuthGeneral";
        #endregion

        #region User
        /// <summary>
        /// User Authentication {0} = UserID
        /// </summary>
        public const string UserDataAuth = "UserDataAuth_{0}";

        /// <summary>
        /// Memunculkan item yang belum pernah dilihat {0} = UserID
        /// </summary>
        public const string UserRevealedItem = "UserRevealedItem_{0}";

        /// <summary>
        /// Data analytic / device info
        /// </summary>
        public const string AnalyticsData = "AnalyticsData_{0}";

        /// <summary>
        /// Fresh item {0} = Inventory ID
        /// </summary>
        public const string UserFreshItem = "UserFreshItem_{0}";

        /// <summary>
        /// Get User General Info // TimerID
        /// </summary>
        public const string UserGeneralData = "UserGeneralData_{0}";

        /// <summary>
        /// Get User Pellano Info // TimerID
        /// </summary>
        public const string PellanoData = "PellanoData_{0}";

        /// <summary>
        /// Get User Session Data
        /// </summary>
        public const string UserSessionData = "UserSessionData_{0}";

        /// <summary>
        /// User Match Sync Session
        /// </summary>
        public const string UserMatchSyncSessionData = "UserMatchSyncSessionData_{0}";
        #endregion

        #region Revealed (New Item)

        public const string UserRevealedWeapon = "UserRevealedWeapon";
        /// <summary>
        /// The stored key is spelled "UserRevelaedPlayer". Changing the spelling would cause saved
        /// data under the old key to be lost.
        /// </summary>
        public const string UserRevealedPlayer = "UserRevelaedPlayer";
        public const string UserRevealedCard = "UserRevealedCard";
        public const string UserRevealedSkin = "UserRevealedSkin";

        public const string ShopRevealedWeapon = "ShopRevealedWeapon";
        public const string ShopRevealedSkin = "ShopRevealedSkin";
        public const string ShopRevealedFurniture = "ShopRevealedFurniture";

        public const string FurnitureRevealedBox = "FurnitureRevealedBox";
        #endregion
    }
}

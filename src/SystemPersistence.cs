/*
 * Holds one lazily created shared object that bundles the device-level and user-level persistence
 * systems and forwards auth and user-data calls to them. Setting the self user records the ID on
 * the device as the last user, loads that user's data, and then stores the credentials. Deletion
 * goes straight to Unity's PlayerPrefs.
 */
using UnityEngine;

namespace TELVILIO
{
    public class SystemPersistence
    {
        /// <summary>
        /// Built on the first GetInstance call; Destroy clears it so the next call builds a fresh
        /// one.
        /// </summary>
        static SystemPersistence _instance;

        public UserDataPersistenceSystem User;
        public DevicePersistenceSystem Device;

        public SystemPersistence()
        {
            //::singletons
            Device = DevicePersistenceSystem.GetInstance();
            User = UserDataPersistenceSystem.GetInstance();        
        }

        public static SystemPersistence GetInstance()
        {
            if (_instance == null)
                _instance = new SystemPersistence();

            return _instance;
        }

        public static void Destroy()
        {
            _instance = null;
        }

        //-----------------------------------------------

        public void SetSelfUserAuth(string userID, string password)
        {
            // Runs first so the ID is recorded and that user's data loaded before the credentials
            // are written.
            InitSelfUser(userID);
            SetUserAuth(userID, password);
        }

        public void SetUserAuth(string userID, string password)
        {
            User.UserAuth.SetUserAuth(userID, password);
        }

        //ESS保持系统では、基本AuthDataは本人のみのため、このようにした
        void InitSelfUser(string userID)
        {
            //::apply last user id, device save
            Device.DevAuth.SetLastUserID(userID);        

            //::load ALL otehr userdata by the user id, userdata save
            LoadUserDataByID(userID);
        }

        public void LoadUserDataByID(string userID)
        {
            this.User.Initialize(userID);
        }

        public string GetPassword()
        {
            return this.User.UserAuth.Password;
        }

        public string GetUserID()
        {
            return this.User.UserAuth.UserID;
        }

        //------------------------------------

        public void DeleteAll()
        {
            // Removes every PlayerPrefs key, including any not written through this class.
            PlayerPrefs.DeleteAll();
        }

        public void DeleteDeviceAuth()
        {
            // Removes only the device auth entry, using the key that the generic data type
            // supplies.
            PlayerPrefs.DeleteKey(DevicePersistenceSystem.DevicePersistenceData<DevicePersistenceSystem.DevicePersistentAuth>.GetPrefKey());
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

// Saves the player data ID that is Dismissed or Updated.
// To prevent redundant updates, we save the call in this class.
// IDs are added via static methods AddDismissPlayerID, and AddUpdatedPlayerID.

namespace TELVILIO
{
    /// <summary>
    /// Process-wide collector that stays null until Activate; adds made while it is null are
    /// dropped with a warning.
    /// </summary>
    public class CallbackPool
    {
        public static CallbackPool Instance { get; private set; }

        /// <summary>
        /// Duplicates are not filtered; the same ID can be added more than once.
        /// </summary>
        public List<string> DismissPlayerIDs;
        public List<string> UpdatedPlayerIDs;

        public CallbackPool ()
        {
            DismissPlayerIDs = new List<string>();
            UpdatedPlayerIDs = new List<string>();
        }

        public static void Activate()
        {
            // Each activation starts with empty lists and drops anything gathered earlier.
            Instance = new CallbackPool();
        }

        public static void Disable()
        {
            Instance = null;
        }

        public static void AddDismissPlayerID(string playerID)
        {
            if (Instance == null)
            {
                Debug.LogWarning( "Instance is null" );
                return;
            }
            Instance.DismissPlayerIDs.Add( playerID );
        }

        public static void AddUpdatedPlayerID(string playerID)
        {
            if (Instance == null)
            {
                Debug.LogWarning( "Instance is null" );
                return;
            }
            Instance.UpdatedPlayerIDs.Add( playerID );
        }

        public void CheckInstance()
        {
            if (Instance == null)
            {
                Debug.LogWarning( "Instance is null" );
                return;
            }
        }
    }
}

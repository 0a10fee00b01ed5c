/*
 * Turns the device's screen sleep off and back on, remembering the timeout in force so that
 * enabling restores it.
 */
using UnityEngine;

namespace TELVILIO
{
    public class UtilSleep {         
        /// <summary>
        /// Starts true, so a first call with true does nothing.
        /// </summary>
        private static bool SleepEnabled = true;
        private static int SleepTimeoutValue;
        
        public UtilSleep(){

        }

        public static void SleepSetting(bool enabled){
            // Acting only on a change keeps a second disable from saving -1 over the stored
            // timeout.
            if (SleepEnabled != enabled)
            {
                if (enabled)
                {
                    Screen.sleepTimeout = SleepTimeoutValue;
                    Debug.LogWarning("Enable Sleep");
                }
                else
                {
                    SleepTimeoutValue = Screen.sleepTimeout;
                    // -1 is Unity's SleepTimeout.NeverSleep value.
                    Screen.sleepTimeout = -1;
                    Debug.LogWarning("Disable Sleep");
                }
                SleepEnabled = enabled;
            }
        }       
    }
}

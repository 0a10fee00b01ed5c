/*
 * Build-wide compile-time settings: the game secret, the encryption key and IV strings, and flags
 * for raw data and development mode.
 */
using UnityEngine;
using TELVILIO;

namespace TELVILIO
{
    public class ConfigBuild
    {
        public const string SECRET_GAME = "YOUR_GAME_SECRET";

        public const string ENCRYPT_KEY = "YOUR_ENCRYPT_KEY";
        public const string ENCRYPT_IV = "YOUR_ENCRYPT_IV";

        public const bool RawDataEnabled = false;
        public const bool Develop = true;

    }
}

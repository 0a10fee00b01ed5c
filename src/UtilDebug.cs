/*
 * Stores debug switches in PlayerPrefs as integers, with 1 meaning on, and offers getters, setters
 * and toggles over the listed keys.
 */
using UnityEngine;
namespace TELVILIO
{
	public static class UtilDebug
	{
		#region Constant variable
		public const string KeyMatchUI    = "debug_matchui";
		public const string KeyMatchCam   = "debug_matchcam";
		public const string KeyMatchGroup = "debug_matchgroup";
		public const string KeyMatchSkip  = "debug_matchskip";
		public const string KeyMatchMap   = "debug_matchmap";
		#endregion
		public static bool IsKeyTrue(string key)
		{
			return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 1;
		}

		public static int GetKeyInt(string key)
		{
			// A missing key reads as 0, the same as off.
			return PlayerPrefs.HasKey(key)? PlayerPrefs.GetInt(key) : 0;
		}

		public static void SetKeyBool(string key, bool isTrue)
		{
			PlayerPrefs.SetInt(key, isTrue? 1 : 0);
		}

		public static void SetKeyInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static void ToggleKeyBool(string key)
		{
			// Any stored value other than 1 counts as off, so toggling it sets 1.
			if (IsKeyTrue(key))
			{
				SetKeyBool(key, false);
			}
			else
			{
				SetKeyBool(key, true);
			}
		}

		public static void ToggleKeyInt(string key, int counter)
		{
			int currentKey = GetKeyInt(key);
			// Cycles through 0 to counter-1: with counter 3, a stored 2 becomes 0; counter must be
			// positive, since zero throws.
			currentKey     = (currentKey + 1) % counter;
			SetKeyInt(key, currentKey);
		}
	}
}

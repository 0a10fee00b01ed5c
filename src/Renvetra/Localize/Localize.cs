/*
 * Keeps the active language in static state: Initialize starts on the default option, SetLanguage
 * switches by name, and Get reads the current option. Initialize must run first.
 */
using System.Collections.Generic;

namespace Renvetra.Localize
{
	public class Localize
	{
		private static LocalizeBase _localizeBase;
		private static LocalizeData _selectedOption;

		public static void Initialize(LocalizeBase localize)
		{
			_localizeBase 	= localize;
			_selectedOption	= localize.DefaultOption;
		}

		public static void SetLanguage(string langName)
		{
			// GetOption returns null for an unknown name, so use a name from GetLanguageList.
			_selectedOption = _localizeBase.GetOption(langName);
		}

		public static List<string> GetLanguageList()
		{
			return _localizeBase.GetOptionNameList();
		}

		public static string Get(LocalizeKey key)
		{
			if (_selectedOption.PairData.ContainsKey(key))
				return _selectedOption.PairData[key];

			return string.Empty;
		}
	}

}

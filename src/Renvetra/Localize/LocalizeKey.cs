namespace Renvetra.Localize
{
	/// <summary>
	/// Keys of the localization tables. Each value is its index in LocalizeKeyManager's
	/// LocalizeKeyList, where 0 is reserved for CODE_LOCALIZE, the key of the code's own text.
	/// No key beyond it is named in code.
	/// </summary>
	public enum LocalizeKey
	{
		CODE_LOCALIZE = 0
	}
}

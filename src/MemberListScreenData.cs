namespace TELVILIO
{
	/// <summary>
	/// Lazily created singleton holding a one-shot request for which tab the member screen opens
	/// on.
	/// </summary>
	public class MemberListScreenData
	{
		private static MemberListScreenData _instance;

		/// <summary>
		/// Gets an instance of this <see cref="ESS.MemberListScreenData"/>.
		/// </summary>
		public static MemberListScreenData GetInstance()
		{
			if (_instance == null)
			{
				_instance = new MemberListScreenData();
				// Reset gives a new instance the default-tab state rather than all-false fields.
				_instance.Reset();
			}
			return _instance;
		}

		public bool IsDefaultTab
		{
			get;
			private set;
		}

		public bool IsFirstTabDrill
		{
			get;
			private set;
		}

		public string PlayerID
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{
			IsDefaultTab = true;
			IsFirstTabDrill = false;
			PlayerID = string.Empty;
		}

		/// <summary>
		/// Sets the first tab drill state.
		/// </summary>
		public void SetFirstTabDrill(string playerID)
		{
			// Reset first so no earlier request leaks into this one.
			Reset();
			IsDefaultTab = false;
			IsFirstTabDrill = true;
			PlayerID = playerID;
		}
	}
}

/*
 * Holds shared constants for synchronous play. These are two server selector values, a
 * fast-forward modifier, and the header, error and status strings for matchmaking and match
 * connection problems.
 */
using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Const sync.
	/// </summary>
	public class ConstSync {
		/// <summary>
		/// ServerMatchmaking and ServerMatch are 0 and 1. Compare against these names, since code
		/// using the raw numbers would fall out of step if the values changed.
		/// </summary>
		public const int		ServerMatchmaking			=	0;
		public const int		ServerMatch					=	1;
		public const int		FastForwardModifier = 4;
		
		public const string		ErrorHeaderGeneral			=	"Sync Play Error";
		public const string		ErrorHeaderGeneralResume	=	"Resuming Sync Play Error";
		public const string		ErrorHeaderRanked			=	"Ranked Play Error";
		public const string		ErrorHeaderCup				=	"Cup Play Error";
		public const string		ErrorMessageCantConnectMatchmaking	= "Can't connect to Matchmaking Server";
		public const string		ErrorMessageCantConnectMatch 		= "Can't connect to Match Server";
		public const string		ErrorMessageUnassigned				= "Match can't be assigned";
		public const string		ErrorMessageFailedStart				= "Match failed to start";
		public const string		ErrorMessageFailedEnd				= "Match failed to end";
		public const string		ErrorMessageCantReconnectMatch		= "Can't reconnect to Match Server";
		public const string		ErrorMessageCantResumeMatch			= "Can't resume match";
		/// <summary>
		/// Unlike the short error messages above, this one and the next are full sentences ending
		/// in a period.
		/// </summary>
		public const string		ErrorMessagePingUnstable			= "Your connection is not stable. Please check your network connection and try again.";
		public const string		ErrorMessageMatchGeneral			= "There was a problem connecting to the Match Server.";
		
		public const string		TextMatchmaking						= "Finding Opponent...";
		public const string		TextCreateMatch						= "Creating match...";
	}
}

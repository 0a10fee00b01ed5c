/*
 * Keeps per-user game state in Unity PlayerPrefs as JSON, one entry per data class and user.
 * Initialize records the user ID, marks the system ready and loads each of the eight data objects
 * through UserPersistenceData<T>.LoadPersistence, which either reads the stored JSON or builds a
 * fresh default object. Each data class inherits SaveData, which serializes the whole object,
 * writes it under a key built from its type and UserID, and then flushes PlayerPrefs. Most
 * mutators save right away, but some only change memory and depend on a later SaveData call on the
 * same object. Objects with an empty UserID never write anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using String = System.String;
using System.Linq;

namespace TELVILIO
{
	using Stopwatch = System.Diagnostics.Stopwatch;

	public class UserDataPersistenceSystem : BasePersistenceSystem<UserDataPersistenceSystem>
	{
		/// <summary>
		/// Set only by Initialize, and the same ID is passed to every load, so all eight entries
		/// belong to one user.
		/// </summary>
		public string UserID { get; private set; }
		/// <summary>
		/// Turns true before the loads run, and nothing here sets it back to false.
		/// </summary>
		public bool Ready { get; private set; }

		public UserDataAuth UserAuth;
		public UserRevealedItem RevealedItem;
		public AnalyticsData Analytics;
		public UserFreshItem FreshItem;
		public UserGeneralData GeneralData;
		public PellanoData Pellano;
		public UserSessionData Session;
		public UserMatchSyncSessionData MatchSyncSession;

		/// <summary>
		/// Each field is replaced by a newly loaded object, so calling this again with another ID
		/// drops references to the previous user's data. With a null or empty ID, every field gets
		/// a default object whose SaveData writes nothing.
		/// </summary>
		public void Initialize(string userID)
		{
			this.UserID = userID;
			this.Ready = true;

			this.UserAuth = UserPersistenceData<UserDataAuth>.LoadPersistence(this.UserID);
			this.RevealedItem = UserPersistenceData<UserRevealedItem>.LoadPersistence(this.UserID);
			this.Analytics = UserPersistenceData<AnalyticsData>.LoadPersistence(this.UserID);
			this.FreshItem = UserPersistenceData<UserFreshItem>.LoadPersistence(this.UserID);
			this.GeneralData = UserPersistenceData<UserGeneralData>.LoadPersistence(this.UserID);
			this.Pellano = UserPersistenceData<PellanoData>.LoadPersistence(this.UserID);
			this.Session = UserPersistenceData<UserSessionData>.LoadPersistence(this.UserID);
			this.MatchSyncSession = UserPersistenceData<UserMatchSyncSessionData>.LoadPersistence(this.UserID);
		}

		/// <summary>
		/// Base class for every stored data class. The self-referencing constraint lets the static
		/// members build and return the concrete subclass T, and new() lets LoadPersistence create
		/// a default instance.
		/// </summary>
		public class UserPersistenceData<T> where T : UserPersistenceData<T>, new()
		{
			/// <summary>
			/// Serialized with the rest of the object, so a loaded object keeps the ID it was saved
			/// under. SaveData uses this ID to choose the key.
			/// </summary>
			public String UserID;

			public static T LoadPersistence(String userID)
			{
				// Without an ID there is no key, so a default object is returned with UserID left
				// null, which makes its SaveData return early.
				if (String.IsNullOrEmpty(userID))
					return new T();

				String key = GetPrefKey(userID);

				if (PlayerPrefs.HasKey(key))
				{
					String jsonData = PlayerPrefs.GetString(key);
					// Newtonsoft builds T through its parameterless constructor and then
					// overwrites the fields present in the JSON, so constructor defaults survive
					// only for fields missing from the stored data.
					return JsonConvert.DeserializeObject<T>(jsonData);
				}
				else
				{
					// Nothing is stored yet, so the default object gets the ID and its first
					// SaveData creates the entry.
					T result = new T();
					result.UserID = userID;
					return result;
				}
			}

			/// <summary>
			/// Each registered type maps to its class name plus the user ID; for example,
			/// UserGeneralData for user "u42" gives "UserGeneralData_u42". A new data class must be
			/// added here, or both loading and saving throw.
			/// </summary>
			public static String GetPrefKey(String userID)
			{
				if (typeof(T) == typeof(UserDataAuth))
					return String.Format("UserDataAuth_{0}", userID);
				else if (typeof(T) == typeof(UserRevealedItem))
					return String.Format("UserRevealedItem_{0}", userID);
				else if (typeof(T) == typeof(AnalyticsData))
					return String.Format("AnalyticsData_{0}", userID);
				else if (typeof(T) == typeof(UserFreshItem))
					return String.Format("UserFreshItem_{0}", userID);
				else if (typeof(T) == typeof(UserGeneralData))
					return String.Format("UserGeneralData_{0}", userID);
				else if (typeof(T) == typeof(PellanoData))
					return String.Format("PellanoData_{0}", userID);
				else if (typeof(T) == typeof(UserSessionData))
					return String.Format("UserSessionData_{0}", userID);
				else if (typeof(T) == typeof(UserMatchSyncSessionData))
					return String.Format("UserMatchSyncSessionData_{0}", userID);
				else
					throw new Exception("Unregistered Class " + typeof(T).Name);
			}

			public void SaveData()
			{
				if (String.IsNullOrEmpty(this.UserID))
					return ;

				// Serializes the whole object, so each save replaces the previous entry instead of
				// merging with it.
				String data = JsonConvert.SerializeObject(this);
				PlayerPrefs.SetString(GetPrefKey(this.UserID), data);
				// Flushes PlayerPrefs on every save, so each saving mutator costs a write.
				PlayerPrefs.Save();
			}
		}

		public class UserDataAuth : UserPersistenceData<UserDataAuth>
		{
			public String Password;

			/// <summary>
			/// UserID is set before saving, so this also starts persisting an object that was
			/// loaded without an ID, under the key for the new ID.
			/// </summary>
			public void SetUserAuth(String userID, String password)
			{
				this.UserID = userID;
				this.Password = password;
				this.SaveData();
			}
		}

		public class AnalyticsData : UserPersistenceData<AnalyticsData>
		{
			enum RefillState
			{
				NeverRefill,
				FirstTimeRefill,
				SendFirstTimeRefillData
			}

			public Dictionary<String, int> FunnelProgress;
			public Dictionary<String, int> FunnelCounter;
			public bool IsFunnelTutorialComplete;
			public bool IsFunnelMatchComplete;
			public bool IsFunnelProgressionComplete;
			public int FurnitureBuyCount;
			/// <summary>
			/// Entries are appended, one per AddAutofillData call, so a repeated type is kept as
			/// separate records.
			/// </summary>
			public List<KeyValuePair<AutoFillEventData.Type, int>> AutofillData;
			public int TimeSessionboxFull;
			public Dictionary<string, int> ScreenAccessDict;
			public int MMRPerSession;
			/// <summary>
			/// x counts wins recorded with isCT true and y counts the others; see AddAllWin.
			/// </summary>
			public Vector2 AllWin;
			public Vector2 SelfWin;
			public int LastApparelSavedTimestamp;
			/// <summary>
			/// LastMMRLevel and LastPellanoLevel have private setters, so they are marked with
			/// JsonProperty to be filled back in from the stored JSON.
			/// </summary>
			[JsonProperty]
			public int LastMMRLevel { get; private set; }
			[JsonProperty]
			public int LastPellanoLevel { get; private set; }

			public AnalyticsData()
			{
				this.FunnelProgress = new Dictionary<string, int>();
				this.FunnelCounter = new Dictionary<String, int>();
				this.IsFunnelTutorialComplete = false;
				this.IsFunnelMatchComplete = false;
				this.IsFunnelProgressionComplete = false;
				this.FurnitureBuyCount = 0;
				this.AutofillData = new List<KeyValuePair<AutoFillEventData.Type, int>>();
				this.ScreenAccessDict = new Dictionary<string, int>();
				this.MMRPerSession = 0;
				this.AllWin = Vector2.zero;
				this.SelfWin = Vector2.zero;
				this.LastMMRLevel = 0;
				this.LastPellanoLevel = 0;
			}

			/// <summary>
			/// Returns -1 for a funnel code that was never set, so callers can tell it apart from a
			/// stored 0.
			/// </summary>
			public int GetFunnelProgress(String funnelCode)
			{
				if (this.FunnelProgress.ContainsKey(funnelCode))
					return this.FunnelProgress[funnelCode];
				return -1;
			}

			public void SetFunnelProgress(String funnelCode, int value)
			{
				this.FunnelProgress[funnelCode] = value;
				this.SaveData();
			}

			/// <summary>
			/// Adds to the running count, or starts it at counterInc, and then returns the new
			/// total. For example, a count of 3 plus 2 returns 5.
			/// </summary>
			public int AddFunnelCounter(String funnelCode, int counterInc)
			{
				if (this.FunnelCounter.ContainsKey(funnelCode))
					this.FunnelCounter[funnelCode] += counterInc;
				else
					this.FunnelCounter[funnelCode] = counterInc;
				this.SaveData();
				return this.FunnelCounter[funnelCode];
			}

			public int IncreaseFurnitureBuyCount()
			{
				this.FurnitureBuyCount++;
				this.SaveData();
				return this.FurnitureBuyCount;
			}
			
			/// <summary>
			/// Only ever raises the stored level. With LastMMRLevel at 5, level 3 returns 5 and
			/// skips the write, while level 7 stores and returns 7.
			/// </summary>
			public int SaveMMRLevel(int level)
			{
				if (level > LastMMRLevel)
				{
					LastMMRLevel = level;
					this.SaveData();
				}
				return LastMMRLevel;
			}

			/// <summary>
			/// Same rule as SaveMMRLevel, applied to LastPellanoLevel.
			/// </summary>
			public int SaveGHLevel(int level)
			{
				if (level > LastPellanoLevel)
				{
					LastPellanoLevel = level;
					this.SaveData();
				}
				return LastPellanoLevel;
			}
			public void CompleteFunnelTutorial()
			{
				this.IsFunnelTutorialComplete = true;
				this.SaveData();
			}

			public void CompleteFunnelMatch()
			{
				this.IsFunnelMatchComplete = true;
				this.SaveData();
			}

			public void CompleteFunnelProgression()
			{
				this.IsFunnelProgressionComplete = true;
				this.SaveData();
			}
			
			public void SaveApparelTimestamp(int timestamp)
			{
				this.LastApparelSavedTimestamp = timestamp;
				this.SaveData();
			}

			public void AddAutofillData(AutoFillEventData.Type type, int itemOwned)
			{
				// A null stored in the JSON replaces the constructor's list, hence the check
				// before adding.
				if(this.AutofillData == null)
				{
					this.AutofillData = new List<KeyValuePair<AutoFillEventData.Type, int>>();
				}
				this.AutofillData.Add(new KeyValuePair<AutoFillEventData.Type, int>(type, itemOwned));
				this.SaveData();
			}

			public void SetTimeSessionboxFull(int time)
			{
				this.TimeSessionboxFull = time;
				this.SaveData();
			}
			
			/// <summary>
			/// Counts visits per screen name in memory only. The count reaches PlayerPrefs with the
			/// next SaveData on this object.
			/// </summary>
			public void AddScreenAccessCount(string screenName)
			{
				if(this.ScreenAccessDict == null)
				{
					this.ScreenAccessDict = new Dictionary<string, int>();
				}
				
				if (this.ScreenAccessDict.ContainsKey(screenName))
					this.ScreenAccessDict[screenName] += 1;
				else
					this.ScreenAccessDict.Add(screenName, 1);
			}
			
			public void AddMMRPerSession(int value)
			{
				this.MMRPerSession += value;
				this.SaveData();
			}
			
			/// <summary>
			/// Increments in memory without saving. x tallies calls with isCT true and y the rest,
			/// so after two true calls and one false call AllWin is (2, 1).
			/// </summary>
			public void AddAllWin(bool isCT)
			{
				if(this.AllWin == default(Vector2))
				{
					this.AllWin = Vector2.zero;
				}

				if(isCT)
					this.AllWin.x += 1.0f; // CT
				else
					this.AllWin.y += 1.0f; // TT
			}

			/// <summary>
			/// Same tally as AddAllWin, kept in SelfWin and also not saved here.
			/// </summary>
			public void AddSelfWin(bool isCT)
			{
				if(this.SelfWin == default(Vector2))
				{
					this.SelfWin = Vector2.zero;
				}

				if(isCT)
					this.SelfWin.x += 1.0f; // CT
				else
					this.SelfWin.y += 1.0f; // TT
			}
		}

		// ~~~ LOCAL PERSISTENCE SERIES ~~~

		public class UserFreshItem : UserPersistenceData<UserFreshItem>
		{
			/// <summary>
			/// Each set holds IDs flagged as fresh for one notification location, and the indexer
			/// below picks the set by location.
			/// </summary>
			public HashSet<string> Tactic;
			public HashSet<string> Member;
			public HashSet<string> Shop;
			public HashSet<string> Furnish;
			public HashSet<string> Warehouse;

			public UserFreshItem()
			{
				this.Tactic = new HashSet<string>();
				this.Member = new HashSet<string>();
				this.Shop = new HashSet<string>();
				this.Furnish = new HashSet<string>();
				this.Warehouse = new HashSet<string>();
			}

			/// <summary>
			/// Returns the live set, so callers change it in place and must call SaveData
			/// themselves. A location not listed logs an error and yields null.
			/// </summary>
			public HashSet<string> this[EnumNotification.Location location]
			{
				get
				{
					switch (location)
					{
					case EnumNotification.Location.Tactic:
						return this.Tactic;
					case EnumNotification.Location.Member:
						return this.Member;
					case EnumNotification.Location.Shop:
						return this.Shop;
					case EnumNotification.Location.Furnish:
						return this.Furnish;
					case EnumNotification.Location.Warehouse:
						return this.Warehouse;
					}
					Debug.LogError(string.Format("Enum [{0}] not recognize", location));
					return null;
				}
			}
		}

		public class UserRevealedItem : UserPersistenceData<UserRevealedItem>
		{
			/// <summary>
			/// IsItemRevealed treats these furniture IDs as revealed even when they are not in
			/// ShopFurnitureSet.
			/// </summary>
			public readonly string[] DefaultFurnitures = new[] {"OBG0001", "OBG0009", "OBG0010", "OBG0011", "OBG0012"};
			public HashSet<string> UserWeaponSet;
			public HashSet<string> UserCardSet;
			public HashSet<string> UserPlayerSet;
			public HashSet<string> UserSkinSet;

			public HashSet<string> ShopWeaponSet;
			public HashSet<string> ShopSkinSet;
			public HashSet<string> ShopFurnitureSet;

			/// <summary>
			/// The only set keyed by int, so items for category FurnitureRevealedBox must be ints.
			/// </summary>
			public HashSet<int> FurnitureBoxSet;

			public UserRevealedItem()
			{
				this.UserWeaponSet = new HashSet<string>();
				this.UserCardSet = new HashSet<string>();
				this.UserPlayerSet = new HashSet<string>();
				this.UserSkinSet = new HashSet<string>();

				this.ShopWeaponSet = new HashSet<string>();
				this.ShopSkinSet = new HashSet<string>();
				this.ShopFurnitureSet = new HashSet<string>();

				this.FurnitureBoxSet = new HashSet<int>();
			}

			/// <summary>
			/// Maps category strings to the switch cases in the methods below. Callers must pass
			/// the keys exactly as they are written here.
			/// </summary>
			static Dictionary<string, int> s_revealedItemIDMap = new Dictionary<string, int>(8)
			                                                     {
				                                                     {"UserRevealedWeapon", 0},
				                                                     {"UserRevelaedPlayer", 1},
				                                                     {"UserRevealedCard", 2},
				                                                     {"UserRevealedSkin", 3},
				                                                     {"ShopRevealedWeapon", 4},
				                                                     {"ShopRevealedSkin", 5},
				                                                     {"ShopRevealedFurniture", 6},
				                                                     {"FurnitureRevealedBox", 7}
			                                                     };
			/// <summary>
			/// item is cast to string for cases 0 to 6 and unboxed to int for case 7, so an item of
			/// the wrong type throws. An unknown or null category logs an error and returns false.
			/// </summary>
			public bool IsItemRevealed(string category, object item)
			{
				int outVal;
				if (category != null && s_revealedItemIDMap.TryGetValue(category, out outVal))
				{
					switch (outVal)
					{
						case 0 : return this.UserWeaponSet.Contains((String)item);
						case 1 : return this.UserPlayerSet.Contains((String)item);
						case 2 : return this.UserCardSet.Contains((String)item);
						case 3 : return this.UserSkinSet.Contains((String)item);
						case 4 : return this.ShopWeaponSet.Contains((String)item);
						case 5 : return this.ShopSkinSet.Contains((String)item);
						case 6 :
							var s = (string) item;
							return DefaultFurnitures.Contains(s) || this.ShopFurnitureSet.Contains(s);
						case 7 : return this.FurnitureBoxSet.Contains((int)item);
					}
				}
				Debug.LogError(String.Format("Category [{0}] not recognize.", category));
				return false;
			}

			// Add set to revealed item if new item is being given
			public void AddNewSet(string category, object set)
			{
				// Wraps the single item in a one-element array so both overloads share one path.
				System.Collections.IEnumerable list = new[] {set};
				this.AddNewSet(category, list);
			}

			public void AddNewSet(string category, System.Collections.IEnumerable newSet)
			{
				// A string is itself an IEnumerable of chars, and a string argument binds to this
				// overload, so it is wrapped here to be added as one ID rather than character by
				// character.
				if (newSet is string)
					newSet = new object[] {newSet};
				int outVal;
				if (category != null && s_revealedItemIDMap.TryGetValue(category, out outVal))
				{
					// Changes memory only; the caller must call SaveData for the additions to
					// persist.
					switch (outVal)
					{
						case 0 : AddNewSet<String>(this.UserWeaponSet, newSet); break;
						case 1 : AddNewSet<String>(this.UserPlayerSet, newSet); break;
						case 2 : AddNewSet<String>(this.UserCardSet, newSet); break;
						case 3 : AddNewSet<String>(this.UserSkinSet, newSet); break;
						case 4 : AddNewSet<String>(this.ShopWeaponSet, newSet); break;
						case 5 : AddNewSet<String>(this.ShopSkinSet, newSet); break;
						case 6 : AddNewSet<String>(this.ShopFurnitureSet, newSet); break;
						case 7 : AddNewSet<int>(this.FurnitureBoxSet, newSet); break;
					}
				}
				else
				{
					Debug.LogError(String.Format("Category [{0}] not recognize.", category));
				}
			}

			/// <summary>
			/// Removing an item that is not in the set does nothing, and as with AddNewSet, nothing
			/// is saved here.
			/// </summary>
			public void RemoveSet(string category, object set)
			{
				int outVal;
				if (category != null && s_revealedItemIDMap.TryGetValue(category, out outVal))
				{
					switch (outVal)
					{
						case 0 : this.UserWeaponSet.Remove((String)set); break;
						case 1 : this.UserPlayerSet.Remove((String)set); break;
						case 2 : this.UserCardSet.Remove((String)set); break;
						case 3 : this.UserSkinSet.Remove((String)set); break;
						case 4 : this.ShopWeaponSet.Remove((String)set); break;
						case 5 : this.ShopSkinSet.Remove((String)set); break;
						case 6 : this.ShopFurnitureSet.Remove((String)set); break;
						case 7 : this.FurnitureBoxSet.Remove((int)set); break;
					}
				}
				else
				{
					Debug.LogError(String.Format("Category [{0}] not recognize.", category));
				}
			}

			/// <summary>
			/// Each element is cast to T as it is read, and HashSet ignores duplicates, so
			/// re-adding an ID that is already revealed changes nothing.
			/// </summary>
			private void AddNewSet<T>(HashSet<T> originalSet, System.Collections.IEnumerable newSet)
			{
				foreach (T item in newSet)
				{
					originalSet.Add(item);
				}
			}
		}

		public class UserGeneralData : UserPersistenceData<UserGeneralData>
		{
			public int LastClaimFreeGoldTimeStamp;
			public int LastTodayCupTimeStamp;
			public int MatchCamType;
			public float MatchZoomValue;
			public int HighestSeenMMRReward;
			public String LastSeenCupOpening;

			/// <summary>
			/// HighestSeenMMRReward starts at 1 while the timestamps start at 0; MatchCamType and
			/// MatchZoomValue keep their zero defaults.
			/// </summary>
			public UserGeneralData()
			{
				this.LastClaimFreeGoldTimeStamp = 0;
				this.LastTodayCupTimeStamp = 0;
				this.HighestSeenMMRReward = 1;
				this.LastSeenCupOpening = String.Empty;
			}

			public void SaveTodayCupDisplayTimeStamp()
			{
				this.LastTodayCupTimeStamp = UtilTime.GetCurrentTimestamp();
				this.SaveData();
			}
			
			public void SetMatchCamType(CameraController.CamType camType)
			{
				this.MatchCamType = (int) camType;
				this.SaveData();
			}

			/// <summary>
			/// Casts the stored int back, so the enum's numeric values must stay stable for saved
			/// settings to map to the same camera type.
			/// </summary>
			public CameraController.CamType GetMatchCamType()
			{
				return (CameraController.CamType) this.MatchCamType;
			}

			public void SetMatchZoomValue(float zoomValue)
			{
				this.MatchZoomValue = zoomValue;
				this.SaveData();
			}

			public void SaveHighestSeenMMRReward(int seenReward)
			{
				HighestSeenMMRReward = seenReward;
				this.SaveData();
			}

			public void SaveLastSeenCupOpening(String cupID)
			{
				LastSeenCupOpening = cupID;
				this.SaveData();
			}
		}

		public class PellanoData : UserPersistenceData<PellanoData>
		{
			/// <summary>
			/// Keyed by player ID. GetSpawnPos forces the y of each stored position to 0 when it is
			/// read.
			/// </summary>
			public Dictionary<string, Vector3> SpawnDict;
			public int LastSyncTimestamp;

			public PellanoData()
			{
				this.SpawnDict = new Dictionary<string, Vector3>();
			}

			/// <summary>
			/// On the first request for a player, seeds the entry from the home screen model's
			/// spawn point. The y component is then zeroed and written back, so the returned
			/// position always lies at height 0. Nothing here is saved.
			/// </summary>
			public Vector3 GetSpawnPos(string playerID)
			{
				if (!this.SpawnDict.ContainsKey(playerID))
				{
					Vector3 defaultPos = HomeScreen.GetInstance().Model.Spawn.position;
					this.SpawnDict.Add(playerID, defaultPos);
				}

				Vector3 desiredSpawn = this.SpawnDict[playerID];
				desiredSpawn.y = 0;
				this.SpawnDict[playerID] = desiredSpawn;

				return this.SpawnDict[playerID];
			}

			/// <summary>
			/// Stores the position as given, y included, in memory only; GetSpawnPos flattens it on
			/// the next read.
			/// </summary>
			public void SaveSpawnPos(string playerID, Vector3 pos)
			{
				this.SpawnDict[playerID] = pos;
			}
			public void SaveLastSyncPellano(int timestamp)
			{
				LastSyncTimestamp = timestamp;
				this.SaveData();
			}
		}


		public class UserSessionData : UserPersistenceData<UserSessionData>
		{
			/// <summary>
			/// Number of resumes within the current local day.
			/// </summary>
			public int RepeatSession;
			public int SessionTimeSum;
			public int SessionTimeLast;

			public UserSessionData()
			{
				this.RepeatSession = 0;
				this.SessionTimeSum = 0;
				this.SessionTimeLast = 0;
			}

			/// <summary>
			/// On the same local day as the last timestamp the count goes up; otherwise a new day
			/// starts at 1 with the time sum cleared. For example, resumes at 09:00 and 15:00 on
			/// one day give 2, and a resume the next day gives 1.
			/// </summary>
			public void Resume()
			{
				int timeCurrentSecs = UtilTime.GetCurrentTimestamp();
				if(UtilTime.IsSameDayLocal(this.SessionTimeLast, timeCurrentSecs))
				{
					this.RepeatSession++;
				}
				else
				{
					this.RepeatSession = 1;
					this.SessionTimeSum = 0;
				}
				this.SessionTimeLast = timeCurrentSecs;
				this.SaveData();
			}

			/// <summary>
			/// Adds the time since the last Resume to the sum and saves it.
			/// </summary>
			public void Pause()
			{
				this.Process();
				this.SaveData();
			}

			/// <summary>
			/// Adds the seconds between SessionTimeLast and now without moving SessionTimeLast. For
			/// example, a resume at 1000 followed by Process at 1300 adds 300.
			/// </summary>
			public void Process()
			{
				int timeCurrentSecs = UtilTime.GetCurrentTimestamp();
				int timeSpentSecs = timeCurrentSecs - this.SessionTimeLast;
				this.SessionTimeSum += timeSpentSecs;
			}

			/// <summary>
			/// Clears both counts and restarts timing from now, saving immediately.
			/// </summary>
			public void Consume()
			{
				this.RepeatSession = 0;
				this.SessionTimeSum = 0;
				this.SessionTimeLast = UtilTime.GetCurrentTimestamp();
				this.SaveData();
			}
		}

		public class UserMatchSyncSessionData : UserPersistenceData<UserMatchSyncSessionData>
		{
			public bool WasOnMatch;
			public String LastRoomID;

			/// <summary>
			/// Reset calls SaveData, but UserID is still null during construction, so nothing is
			/// written then. A deserialized object then gets its stored fields written over these
			/// defaults.
			/// </summary>
			public UserMatchSyncSessionData()
			{
				this.Reset();
			}

			/// <summary>
			/// Marks that the user entered a match and remembers its room ID until Reset clears
			/// both.
			/// </summary>
			public void SaveMatch(String matchRoomID)
			{
				this.WasOnMatch = true;
				this.LastRoomID = matchRoomID;
				this.SaveData();
			}

			public void Reset()
			{
				this.WasOnMatch = false;
				this.LastRoomID = String.Empty;
				this.SaveData();
			}
		}
	}
}

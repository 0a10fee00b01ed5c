/*
 * Static helpers for the Pellano room code. They cover child lookup by tag, layer and scale setup,
 * number formatting, monitor materials for the furniture IDs listed here, animator state hashes,
 * random member choice, notification routing, A* graph queries, wall mirroring and quick links to
 * other screens. IsSpecialMissionQuickLink is the only static field the class assigns.
 */
using UnityEngine;

using System;

using System.Collections.Generic;

namespace TELVILIO
{
	public class UtilPellano
	{
		#region CONST
		/// <summary>
		/// Exclusive upper bounds for Random.Range in GetRandomMonitorMaterial, giving gaming
		/// materials 1 to 8 and watching materials 1 to 3. Index 0 is the default that
		/// GetDefaultMonitorMateral loads.
		/// </summary>
		private const int _gamingMonitorMaterial = 9;
		private const int _watchingMonitorMaterial = 4;

		/// <summary>
		/// Full animator paths. Their hashes are compared with fullPathHash in
		/// GHPlayerController.WaitIdleAnimation, so they must match the controller's state paths
		/// exactly.
		/// </summary>
		private const string _animationPCIdle = "Base Layer.Action_PC.Action_PC_Play_1";
		private const string _animationPhotonIdle = "Base Layer.Action_Photon.Action_Photon_Play";
		private const string _animationTVIdle = "Base Layer.Action_Hometheatre.Action_Hometheatre_Idle_1";
		private const string _animationArcadeIdle = "Base Layer.Action_Arcade";
		#endregion

		#region STATIC
		public delegate bool OnCheckValidPlayer(string playerID);

		public static bool IsSpecialMissionQuickLink = false;

		#endregion

		#region READONLY
		public static readonly List<string> GamingFurniture = new List<string>()
		{
			"OBG0001",
			"OBG0002",
			"OBG0003",
			"OBG0004",
			"OBG0005",
			"OBG0006",
			"OBG0007",
			"OBG0009",
			"OBG0010",
			"OBG0011",
			"OBG0012",
		};

		public static readonly List<string> ExcludedAnalyticsFurniture = new List<string>()
		{
			"OBG0001",
			"OBG0009",
			"OBG0010",
			"OBG0011",
			"OBG0012",
		};

		public static readonly List<string> WatchingFurniture = new List<string>()
		{
			"OBA0006",
		};

		public static readonly List<EnumNotification.Location> OptionsLocation = new List<EnumNotification.Location>()
		{
			EnumNotification.Location.Warehouse,
		};
		#endregion

		/// <summary>
		/// Checks direct children only. A tagged child without a T component adds a null entry.
		/// </summary>
		public static T[] GetChildsWithTag<T>(Transform parent, string tag) where T : Component
		{
			List<T> result = new List<T>();
			foreach (Transform child in parent)
			{
				if (child.CompareTag(tag))
				{
					result.Add(child.GetComponent<T>());
				}
			}

			T[] childs = new T[result.Count];
			for (int i = 0; i < childs.Length; i++)
			{
				childs[i] = result[i];
			}

			return childs;
		}

		public static T GetChildWithTag<T>(Transform parent, string tag) where T : Component
		{
			foreach (Transform child in parent)
			{
				if (child.CompareTag(tag))
				{
					return child.GetComponent<T>();
				}
			}

			return null;
		}

		public static void SetLayerOnAllChild(GameObject obj, int layer)
		{
			// Includes inactive objects and obj itself.
			var list = obj.GetComponentsInChildren<Transform>(true);
			foreach (var trans in list)
			{
				trans.gameObject.layer = layer;
			}
		}

		public static string DisplayNumber(int number)
		{
			// Group separators follow the current culture; 1234567 gives "1,234,567" under en-US.
			return string.Format("{0:n0}", number);
		}

		public static void SetScaleContainer(Transform scaleContainer, float ortoSize)
		{
			// The scale is linear in the orthographic size: 5 gives 1.2, 7 gives 1.0 and 10 gives
			// 0.7, while z stays 1.
			float scale = -0.1f * ortoSize + 1.7f;
			scaleContainer.transform.localScale = new Vector3(scale, scale, 1.0f);
		}

		public static Material GetRandomMonitorMaterial(string furnitureID)
		{
			// Gaming IDs are checked first, and IDs in neither list return null.
			if (IsGamingFurniture(furnitureID))
			{
				int mat = UnityEngine.Random.Range(1, _gamingMonitorMaterial);
				string gaming = "2D Assets/Furniture/Monitor/Material/" + "Gaming" + mat;
				return UtilGeneral.GetPrefabAsset<Material>(gaming);
			}
			else if (IsWatchingFurniture(furnitureID))
			{
				int mat = UnityEngine.Random.Range(1, _watchingMonitorMaterial);
				string watching = "2D Assets/Furniture/Monitor/Material/" + "Watching" + mat;
				return UtilGeneral.GetPrefabAsset<Material>(watching);
			}

			return null;
		}

		public static Material GetDefaultMonitorMateral(string furnitureID)
		{
			if (IsGamingFurniture(furnitureID))
			{
				string gaming = "2D Assets/Furniture/Monitor/Material/" + "Gaming" + 0;
				return UtilGeneral.GetPrefabAsset<Material>(gaming);
			}
			else if (IsWatchingFurniture(furnitureID))
			{
				string watching = "2D Assets/Furniture/Monitor/Material/" + "Watching" + 0;
				return UtilGeneral.GetPrefabAsset<Material>(watching);
			}

			return null;
		}

		public static bool IsFurnitureWithMonitor(string furnitureID)
		{
			return IsGamingFurniture(furnitureID) || IsWatchingFurniture(furnitureID);
		}

		public static bool IsGamingFurniture(string furnitureID)
		{
			return GamingFurniture.Contains(furnitureID);
		}

		public static bool IsWatchingFurniture(string furnitureID)
		{
			return WatchingFurniture.Contains(furnitureID);
		}

		public static int GetHashPCIdle()
		{
			return Animator.StringToHash(_animationPCIdle);
		}

		public static int GetHashPhotonIdle()
		{
			return Animator.StringToHash(_animationPhotonIdle);
		}

		public static int GetHashArcadeIdle()
		{
			return Animator.StringToHash(_animationArcadeIdle);
		}

		public static int GetHashTVIdle()
		{
			return Animator.StringToHash(_animationTVIdle);
		}

		/// <summary>
		/// A partial Fisher–Yates pass over the caller's list tests each member at most once in
		/// random order. A rejected member is swapped into slot idx, outside later draws, so the
		/// list's order changes in place. Returns string.Empty when no member is valid.
		/// </summary>
		public static string GetAvailableRandomMembers(List<string> memberList, OnCheckValidPlayer isValid)
		{
			string validMemberID = string.Empty;

			for (int idx = 0; idx < memberList.Count; idx++)
			{
				int randIdx = UnityEngine.Random.Range(idx, memberList.Count);
				string member = memberList[randIdx];

				if(isValid(member))
				{
					validMemberID = member;
					break;
				}
				else
				{
					string swap = memberList[idx];
					memberList[idx] = member;
					memberList[randIdx] = swap;
				}
			}
			return validMemberID;
		}

		public static EnumNotification.Location GetNotifLocation(EnumNotification.Item item)
		{
			switch (item)
			{
				case EnumNotification.Item.Weapon: 
				case EnumNotification.Item.Card:
					return EnumNotification.Location.Tactic;

				case EnumNotification.Item.ShopItem:
					return EnumNotification.Location.Shop;

				case EnumNotification.Item.ShopFurniture:
					return EnumNotification.Location.Furnish;

				case EnumNotification.Item.Player:
					return EnumNotification.Location.Member;

				case EnumNotification.Item.Skin: 
				case EnumNotification.Item.Apparel:
					return EnumNotification.Location.Warehouse;

				// Unlisted items log an error and fall back to Shop; the string overload below
				// falls back to Others without logging.
				default:
					Debug.LogError(string.Format("Enum [{0}] not recognize", item));
					return EnumNotification.Location.Shop;
			}
		}

		public static EnumNotification.Location GetNotifLocation(string rewardType)
		{
			switch (rewardType)
			{
				case "Weapon" : 
				case "TacticCard":
					return EnumNotification.Location.Tactic;

				case "MatchSkin":
				case "GHCostume":
					return EnumNotification.Location.Warehouse;

				case "Furniture":
					return EnumNotification.Location.Furnish;

				default:
					return EnumNotification.Location.Others;
			}
		}

		/// <summary>
		/// Only checks whether the nearest graph nodes of the two points are connected; no path is
		/// computed.
		/// </summary>
		public static bool IsPathPossible(Vector3 source, Vector3 dest)
		{
			AstarPath path = AstarPath.active;
			var node1 = path.GetNearest(source).node;
			var node2 = path.GetNearest(dest).node;
			return Pathfinding.PathUtilities.IsPathPossible(node1, node2);
		}

		public static void GetValidPositionInGraph(ref Vector3 pos)
		{
			// Snaps to the nearest node's position and drops the height to 0.
			pos = (Vector3)AstarPath.active.GetNearest(pos).node.position;
			pos.y = 0;
		}

		/// <summary>
		/// Moves the position one tile (0: Y−1, 1: X+1, 2: Y+1, 3: X−1) and sets the paired
		/// direction (0↔2, 1↔3), so (3, 5, 1) becomes (4, 5, 3). Any other dirIdx returns the wall
		/// unchanged.
		/// </summary>
		public static WallTile InvertWall(int posX, int posY, int dirIdx)
		{
			WallTile model = new WallTile(posX, posY, dirIdx);

			if (dirIdx == 0)
			{
				model.Position.Y--;
				model.DirectionIdx = 2;
			}
			else if (dirIdx == 1)
			{
				model.Position.X++;
				model.DirectionIdx = 3;
			}
			else if (dirIdx == 2)
			{
				model.Position.Y++;
				model.DirectionIdx = 0;
			}
			else if (dirIdx == 3)
			{
				model.Position.X--;
				model.DirectionIdx = 1;
			}

			return model;
		}

		/// <summary>
		/// Routes to another screen by key. A feature whose Category is "Mission" goes to missions
		/// whatever the key, and both mission routes set IsSpecialMissionQuickLink first. Unknown
		/// keys do nothing.
		/// </summary>
		public static void QuickLinkFreature(string key, ConfPellano.LockedFeatureData feature)
		{
			if (feature.Category == "Mission")
			{
				IsSpecialMissionQuickLink = true;
				BaseExtendScreen<HomeScreen>.GetInstance().ChangeScreenMission();
			}
			else if (key == "MissionEvent")
			{
				IsSpecialMissionQuickLink = true;
				BaseExtendScreen<HomeScreen>.GetInstance().ChangeScreenMission();
			}
			else if (key == "Shop")
			{
				BaseExtendScreen<HomeScreen>.GetInstance().ChangeScreenShop();
			}
			else if (key == "Training")
			{
				MemberListScreenData.GetInstance().SetFirstTabDrill(string.Empty);
				UtilScreen.ChangeScreen(EnumScreen.DrillScreen);
			}
			else if (key == "Cup")
			{
				BaseExtendScreen<HomeScreen>.GetInstance().CupClicked();
			}
			else if (key == "BuildRoom")
			{
				HomeScreen home2 = BaseExtendScreen<HomeScreen>.GetInstance();
				home2.Controller.ChangeToEditMode();
				home2.ShopController.ShopContainer.FilterRoom();
				home2.ShopController.ShopContainer.Tabs[8].Select();
			}
		}
	}
}

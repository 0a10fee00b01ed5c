/*
 * Runs one scene's screen: it records itself as the shared current instance, indexes its panels by
 * number and popup prefabs by path, and shows or hides them. Prefab panels are instantiated on
 * first show and then flagged as ordinary panels. Popups form a stack: each newly shown popup gets
 * a depth one above the top popup and a parent from the nearest layer popup, and HidePopup hides
 * the top one. PauseScreen deactivates the active root objects, and ResumeScreen reactivates
 * exactly those and reclaims the shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace TELVILIO {

	public abstract class BaseScreen : MonoBehaviour {
		#region Constant
			/// <summary>
			/// Index 0 is also the floor for the highest-index tracking done in Awake.
			/// </summary>
			public const int PanelMain = 0;
		#endregion
		
		#region Static
			/// <summary>
			/// Shared by every screen type; whichever screen last woke or resumed owns it.
			/// </summary>
			protected static BaseScreen Instance;
			public static BaseScreen GetBaseInstance() {
				return Instance;
			}
		#endregion
		
		#region Field
		[Serializable]
		public class PanelData {
			public int PanelIndex;
			public bool IsPrefab;
			public string PrefabPath;
			
			public GameObject Object;
			[NonSerialized] public Dictionary<Type, MonoBehaviour> ComponentDict;
		}
		
		/// <summary>
		/// PanelIndex must be unique across entries, and so must PrefabPath across prefab entries,
		/// or the Dictionary.Add calls in Awake throw on the duplicate key.
		/// </summary>
		[HideInInspector] public List<PanelData> PanelList;
		
		public Transform PrefabParent;
		
		public bool ScenePersist;
		public bool SceneQuick;
		
		[NonSerialized] public Scene SceneData;
		[NonSerialized] public int SceneIndex;
		
		/// <summary>
		/// Holds the roots hidden by PauseScreen, so ResumeScreen wakes only those and not roots
		/// that were already inactive.
		/// </summary>
		protected List<GameObject> _activeRootObjects;

		private List<BasePopup> _popupStack;
		private Dictionary<string, PanelData> _popupLink;
		
		private Dictionary<int, PanelData> _panelLink;
		private int _panelLastIndex;
		#endregion

		public TutorialMainUI TutorialMenu {get; protected set;}
		
		#region Function
		protected virtual void Awake () {
			Instance = this;
			
			SceneData = gameObject.scene;
			SceneIndex = SceneData.buildIndex;

			_activeRootObjects = new List<GameObject>();
			
			_popupStack = new List<BasePopup>();
			
			// Register Panels
			_panelLink = new Dictionary<int, PanelData>();
			_popupLink = new Dictionary<string, PanelData>();
			_panelLastIndex = PanelMain;
			// Tracks the highest listed index so indexes generated later never collide with listed
			// ones.
			foreach (var panel in PanelList) {
				_panelLink.Add(panel.PanelIndex, panel);
				
				if (panel.IsPrefab) {
					_popupLink.Add(panel.PrefabPath, panel);
				}
				if (_panelLastIndex < panel.PanelIndex) {
					_panelLastIndex = panel.PanelIndex;
				}
			}
		}

		protected virtual void Start() {}

		protected virtual IEnumerable<GameObject> GetScreenObjects () {
			return SceneData.GetRootGameObjects();
		}
		public virtual void PrepareScreen () {}
		public virtual void StartScreen () {}
		public virtual void PauseScreen () {
			var rootObjs = GetScreenObjects();
			foreach (var obj in rootObjs) {
				if (obj.activeSelf) {
					obj.SetActive(false);
					_activeRootObjects.Add(obj);
				}
			}
		}
		public virtual void ResumeScreen () {
			Instance = this; // Reset scene reference
			foreach (var obj in _activeRootObjects) {
				obj.SetActive(true);
			}
			// Cleared so the next pause starts from an empty list.
			_activeRootObjects.Clear();
		}

		public GameObject GetPanel (int index) {
			var panel = GetPanelRaw(index);
			return panel.Object;
		}

		public GameObject ShowPanel (int index) {
			var panel = GetPanelRaw(index);
			ShowPanelRaw(panel);
			return panel.Object;
		}
		
		public T ShowPanel <T> (int index) where T : MonoBehaviour {
			var panel = GetPanelRaw(index);
			ShowPanelRaw(panel);
			return GetPanelComponent<T>(panel);
		}

		public T ShowPopup <T> (int index) where T : BasePopup {
			var panel = GetPanelRaw(index);
			T popupComponent = ShowPopupRaw<T>(panel);
			return popupComponent;
		}
		
		public T ShowPopup <T> (string popupPath) where T : BasePopup {
			var panel = GetPanelRaw(popupPath);
			T popupComponent = ShowPopupRaw<T>(panel);
			return popupComponent;
		}
		
		public void HidePanel (int index) {
			var panel = GetPanelRaw(index);
			HidePanelRaw(panel);
		}
		public void HidePopup () {
			// Precondition: at least one popup is on the stack; the top is the last element.
			var popup = _popupStack[_popupStack.Count-1];
			HidePanelRaw(popup.PanelData);
			_popupStack.Remove(popup);
		}
		#endregion

		#region Panel manager

		protected int CreateNewPanelIndex () {
			int startNewIndex = 1000;
			// Generated indexes start at 1000: with listed indexes 0, 3 and 5 the first call
			// returns 1000 and the next 1001, while a listed index of 1200 would make the first
			// call return 1201.
			int newIndex = Mathf.Max(startNewIndex, _panelLastIndex + 1);
			_panelLastIndex = newIndex;
			return newIndex;
		}
		
		protected PanelData GetPanelRaw (int index) {
			// Throws KeyNotFoundException for an unregistered index.
			var panel = _panelLink[index];
			return panel;
		}

		PanelData GetPanelRaw (string prefabPath) {
			if (_popupLink.ContainsKey(prefabPath)) {
				return _popupLink[prefabPath];
			}
			// Unknown paths are instantiated and registered now, so later lookups by the same path
			// hit the dictionary.
			return GetPrefabPanel(prefabPath);
		}

		protected virtual PanelData GetPrefabPanel (string prefabPath) {
			var newIndex = CreateNewPanelIndex();
			
			PanelData panel = new PanelData();
			panel.PanelIndex = newIndex;
			panel.PrefabPath = prefabPath;
			panel.IsPrefab = true;
			LinkPrefabPanel(panel);
			
			return panel;
		}

		protected void LinkPrefabPanel (PanelData panel) {
			GeneratePanelPrefab(panel);
			_popupLink.Add(panel.PrefabPath, panel);
			_panelLink.Add(panel.PanelIndex, panel);
		}
		
		void ShowPanelRaw (PanelData panel) {
			// Does nothing for an entry that is already instantiated, because its prefab flag was
			// cleared the first time.
			GeneratePanelPrefab(panel);
			panel.Object.SetActive(true);
		}
		
		T ShowPopupRaw <T> (PanelData panel) where T : BasePopup{
			ShowPanelRaw(panel);

			var popup = GetPopupComponent<T>(panel);
			// Depth is set before the stack changes, so it is based on the popup below; re-showing
			// the current top popup reads its own depth and goes one higher.
			SetPrefabParent(popup);
			
			if (_popupStack.Contains(popup)) {
				_popupStack.Remove(popup); // Re-settle at top-most of stack
			}
			_popupStack.Add(popup);

			UtilGeneral.UICameraSort();
			
			return popup;
		}
		void HidePanelRaw (PanelData panel) {
			panel.Object.SetActive(false);
		}
		
		void SetPrefabParent (BasePopup popup) {
			// The first popup gets depth 100, and each later one gets the top popup's depth plus
			// one, for example 100, 101, 102.
			var startDepth = 100;
			Transform parentTransform = null;
			if (_popupStack.Count > 0) {
				// Increase depth with sibling
				var lastIndex = _popupStack.Count - 1;
				var lastPopup = _popupStack[lastIndex];
				
				startDepth = lastPopup.GetDepth() + 1;
				
				var reindex = lastIndex;
				// Walks down from the top to the nearest layer popup, whose PrefabParent then
				// parents the new popup.
				while (reindex >= 0) {
					var reindexPopup = _popupStack[reindex];
					if (reindexPopup is LayerPopup) {
						parentTransform = ((LayerPopup)reindexPopup).PrefabParent;
						break;
					}
					reindex = reindex - 1;
				}
			}
			
			// If there's no parent, use prefab parent
			if (parentTransform == null) {
				if (PrefabParent != null) {
					parentTransform = PrefabParent;
				} else {
					// Falls back to the screen's own transform when no prefab parent is assigned.
					parentTransform = transform;
				}
			}
			
			popup.SetDepth(startDepth, parentTransform);
		}

		void GeneratePanelPrefab (PanelData panel) {
			if (panel.IsPrefab) {
				var newObj = UtilGeneral.InstantiateObject(panel.PrefabPath);

				// Only objects carrying a UIPanel are reparented.
				if (newObj.GetComponent<UIPanel>() != null) {
					var prefabParent = UtilGeneral.GetCheckedValue(PrefabParent, transform);
					UtilGeneral.SetParent(newObj, prefabParent);
				}
				
				panel.Object = newObj;
				// Clearing the flag turns the entry into an ordinary panel, so later shows reuse
				// this object.
				panel.IsPrefab = false;
			}
		}

		T GetPanelComponent <T> (PanelData panel) where T : MonoBehaviour {
			// Component lookups are cached per type on the panel entry, so GetComponent runs once
			// per type.
			if (panel.ComponentDict == null) {
				panel.ComponentDict = new Dictionary<Type, MonoBehaviour>();
			}
			Type type = typeof(T);
			if (!panel.ComponentDict.ContainsKey(type)) {
				var component = panel.Object.GetComponent<T>();
				panel.ComponentDict.Add(type, component);
			}
			return panel.ComponentDict[type] as T;
		}

		T GetPopupComponent <T> (PanelData panel) where T : BasePopup{
			if (panel.ComponentDict == null) {
				panel.ComponentDict = new Dictionary<Type, MonoBehaviour>();
			}
			Type type = typeof(T);
			if (!panel.ComponentDict.ContainsKey(type)) {
				var component = panel.Object.GetComponent<T>();
				// Links the popup back to its entry, which HidePopup uses to hide it.
				component.PanelData = panel;
				panel.ComponentDict.Add(type, component);
			}
			return panel.ComponentDict[type] as T;
		}
		#endregion
	}

}

/*
 * Mirrors this component's enabled state onto the listed objects, also in edit mode, activating
 * them on enable and deactivating them on disable; null slots are skipped.
 */
using UnityEngine;

namespace TELVILIO {
	[ExecuteInEditMode]
	public class BindObject : MonoBehaviour {
		
		public GameObject[] BindedObjects;

		void OnEnable () {
			if (BindedObjects != null) {
				foreach (GameObject go in BindedObjects) {
					if (go != null) {
						go.SetActive(true);
					}
				}
			}
		}
		
		void OnDisable () {
			if (BindedObjects != null) {
				foreach (GameObject go in BindedObjects) {
					if (go != null) {
						go.SetActive(false);
					}
				}
			}
		}
	}
}

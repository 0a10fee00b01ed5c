/*
 * Adds a UnityEvent that fires through the base button's OnFinished list each time a click tween
 * ends.
 */
using UnityEngine;

namespace TELVILIO {
	public class ButtonTELVILIOEvents : ButtonTELVILIO  {
	   
	   [Header("Events")] 
	   [SerializeField] UnityEngine.Events.UnityEvent OnFinishedEvent;

	   void Start() {
		  OnFinished.Add(new EventDelegate(() => {
			 if (OnFinishedEvent != null) {
				OnFinishedEvent.Invoke();
			 }
		  }));
	   }
	}
}

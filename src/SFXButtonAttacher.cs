/*
 * Editor helper, run from the component's context menu, that walks this transform's hierarchy,
 * gives each ButtonTELVILIO and UIEventTrigger a UIPlaySound and sets its clip from Resources.
 * AttachButtonSound changes components and rebuilds PlaySoundList, while ListButton only refreshes
 * the three inspector lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
	public class SFXButtonAttacher : MonoBehaviour {

		public List<ButtonTELVILIO> ButtonList;
		public List<UIPlaySound> PlaySoundList;
		public List<UIEventTrigger> EventTriggerList;

		[ContextMenu("Attach UIPlaySound")]
		public void AttachButtonSound() {
			// PlaySoundList is rebuilt from scratch on each run, so it holds only the sounds this
			// run touched.
			PlaySoundList = new List<UIPlaySound>();
			ButtonList = UtilGeneral.GetComponentRecursive<ButtonTELVILIO> (transform);
			foreach (ButtonTELVILIO _btn in ButtonList) {
				// attach UIPlaySound if not attached yet
				UIPlaySound _sound = _btn.GetComponent<UIPlaySound> ();
				// Reusing an existing UIPlaySound stops repeated runs from stacking components;
				// only the clip is overwritten.
				if (!_sound) {
					_sound = _btn.gameObject.AddComponent<UIPlaySound> ();
				}
				// assign sound clip
				if (_btn.name.Equals ("Button Close") || _btn.name.Equals ("Close Button")) {
					_sound.audioClip = Resources.Load<AudioClip> ("Sound/SFX/closing_popup");
				} else {
					_sound.audioClip = Resources.Load<AudioClip> ("Sound/SFX/button_press_feedback");
				}
				PlaySoundList.Add (_sound);
			}

			// An object carrying both ButtonTELVILIO and UIEventTrigger ends with the press sound and
			// appears twice in PlaySoundList.
			EventTriggerList = UtilGeneral.GetComponentRecursive<UIEventTrigger> (transform);
			foreach (UIEventTrigger _event in EventTriggerList) {
				// attach UIPlaySound if not attached yet
				UIPlaySound _sound = _event.GetComponent<UIPlaySound> ();
				if (!_sound) {
					_sound = _event.gameObject.AddComponent<UIPlaySound> ();
				}
				// assign sound clip
				_sound.audioClip = Resources.Load<AudioClip> ("Sound/SFX/button_press_feedback");
				PlaySoundList.Add (_sound);
			}
		}

		[ContextMenu("List Button or PlaySound")]
		public void ListButton() {
			ButtonList = UtilGeneral.GetComponentRecursive<ButtonTELVILIO> (transform);
			EventTriggerList = UtilGeneral.GetComponentRecursive<UIEventTrigger> (transform);
			// Unlike AttachButtonSound, this lists every UIPlaySound found under the transform,
			// not only those on buttons or triggers.
			PlaySoundList = UtilGeneral.GetComponentRecursive<UIPlaySound> (transform);
		}

	}
}

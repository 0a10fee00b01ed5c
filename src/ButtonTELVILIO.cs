/*
 * Button behavior for NGUI widgets: a press shrinks the target, and a click plays a scale tween
 * and records the screen position. The OnFinished delegates run only when that tween finishes,
 * after the static Current is set to this button. Enabled state lives in the collider when there
 * is one, and switching it swaps the target between normal and disabled colors and sets any
 * UIButtonColor on the object to match. Editor setup replaces UIButton and UIButtonScale
 * components and carries over their click delegates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {
    public class ButtonTELVILIO : MonoBehaviour {
	   
	   /// <summary>
	   /// Set just before OnFinished runs, so handlers can tell which button fired.
	   /// </summary>
	   public static ButtonTELVILIO Current;
	   
	   public UIWidget Target;
	   
	   [HideInInspector] public float ExpandScale = 1.2f;
	   [HideInInspector] public float PressedScale = 0.95f;
	   /// <summary>
	   /// Because the curve falls from 1 to 0, the tween starts at the expanded scale and settles
	   /// back to the resting scale.
	   /// </summary>
	   [HideInInspector] public AnimationCurve AnimCurve = new AnimationCurve(
		  new Keyframe(0f, 1f, 0f, 0f),
		  new Keyframe(1f, 0f, -3f, -3f)
		  );
	   [HideInInspector] public float Duration = 0.1f;
	   [HideInInspector] public Color DisabledColor = Color.grey;
	   [HideInInspector] public List<EventDelegate> OnFinished = new List<EventDelegate>();
	   
	   private Vector3 _scale;
	   private bool _started;
	   private Transform _trans;
	   private TweenScale _tweenScale;
	   private Color _normalColor;
	   private UISprite _sprite;
	   
	   public Vector2 ClickedPosition {get; private set;}
	   
	   [ContextMenu("Initialize")]
	   private void Initialize () {
		  var uiButton = GetComponent<UIButton>();
		  if (uiButton != null) {
			 OnFinished = uiButton.onClick;
			 DestroyImmediate(uiButton);
		  }
		  var buttonScales = GetComponents<UIButtonScale>();
		  foreach (var eachBS in buttonScales) {
			 DestroyImmediate(eachBS);
		  }
		  
		  var widget = GetComponent<UIWidget>();
		  if (widget == null) {
			 Target = gameObject.AddComponent<UIWidget>();
			 var boxCollider = GetComponent<BoxCollider>();
			 if (boxCollider != null) {
				Target.width = (int)boxCollider.size.x;
				Target.height = (int)boxCollider.size.y;
			 } else {
				gameObject.AddComponent<BoxCollider>();
			 }
			 Target.autoResizeBoxCollider = true;
		  }
	   }
	   [ContextMenu("Cached")]
	   private void Cached () {
		  Target = GetComponent<UIWidget>();
		  if (Target != null) {
			 _normalColor = Target.color;
			 _sprite = Target as UISprite;
		  }
	   }

	   private void Awake () {
		  if (!_started) {
			 _started = true;
			 if (_trans == null) {
				_trans = (Target != null) ? Target.transform : transform;
			 }
			 
			 if (Target != null) {
				if (_normalColor == default(Color)) {
				   _normalColor = Target.color;
				}
			 }
			 // The resting scale that press, drag-out and the tween all work from; with a resting
			 // scale of 1, a press gives 0.95 and a click tween starts at 1.2.
			 _scale = _trans.localScale;
		  }
	   }
	   
	   private void Reset () {
		  Cached();
		  // Unity calls Reset when the component is added or reset in the editor, so setup runs
		  // without manual steps.
		  Initialize();
	   }

	   private void OnEnable () {
		  if (Target == null) {
			 Cached();
		  }
		  
		  if (isEnabled) {
			 ColorNormal();
		  } else {
			 ColorDisable();
		  }
	   }
	   
	   private void OnDisable () {
		  // Snaps an unfinished tween back to the resting scale so the button is not left enlarged
		  // after being re-enabled.
		  if (_started && _trans != null && _tweenScale != null) {
			 _tweenScale.value = _scale;
			 _tweenScale.enabled = false;
		  }
	   }

   		public bool isEnabled {
		   get {
			  // The 3D collider takes precedence, then the 2D one; with neither collider the
			  // button reads as disabled even while the component is enabled.
			  if (!enabled) {
				 return false;
			  }
			  var colEnable = GetComponent<Collider>();
			  if (colEnable != null)
				 return colEnable.enabled;
			  var col2DEnable = GetComponent<Collider2D>();
			  return col2DEnable && col2DEnable.enabled;
		   }
		   set {
			  // Setting the current value does nothing; without any collider the component's
			  // enabled flag is switched instead, and colors are left unchanged.
			  if (isEnabled != value) {
				 var colEnable = GetComponent<Collider>();
				 
				 if (colEnable != null) {
				 	colEnable.enabled = value;
					if (value) {
						ColorNormal();
					} else {
						ColorDisable();
					}
				 } else {
					 var col2DEnable = GetComponent<Collider2D>();
					 if (col2DEnable != null) {
						col2DEnable.enabled = value;
						if (value) {
							ColorNormal();
						} else {
							ColorDisable();
						}
					 } else {
						enabled = value;
					 }
				 }
			  }
		   }
   		}

		public string normalSprite {
			get {
				if (_sprite == null) {
					Cached();
				}
				// Empty when the target is not a UISprite.
				return _sprite != null ? _sprite.spriteName : string.Empty;
			}
			set {
				if (_sprite == null) {
					Cached();
				}
				if (_sprite != null) {
					_sprite.spriteName = value;
					NGUITools.SetDirty(_sprite);
				}
			}
		}

		public Color defaultColor {
			get {
				if (Target == null) {
					Cached();
				}
				return _normalColor;
			}
			set {
				if (Target == null) {
					Cached();
				}
				if (Target != null) {
					this._normalColor = value;
					Target.color = _normalColor;
				}
			}
		}

		public void SetColor (Color col) {
			if (Target == null) {
				Cached();
			}
			if (Target != null) {
				Target.color = col;
				// Also becomes the normal color restored when the button is re-enabled.
				_normalColor = Target.color;
				NGUITools.SetDirty(Target);
			}
		}

		public void SetDisableColor (Color col) {
			DisabledColor = col;
		}

		private void AdjustSubButton (bool normal) {
			var uiButtonColors = GetComponents<UIButtonColor>();
			foreach (var eachUIBc in uiButtonColors) {
				// The second argument applies the state at once, without a transition.
				eachUIBc.SetState(normal ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
			}
		}
		
		#region Widget event
		private void OnClick () {
			// Only the component flag is checked here, not the collider state.
			if (enabled) {
				// Tween
				if (_tweenScale == null && Target != null) {
					_tweenScale = Target.gameObject.AddComponent<TweenScale>();
				}
				if (_tweenScale != null) {
					_tweenScale.from = _scale;
					_tweenScale.to = _tweenScale.from * ExpandScale;
					_tweenScale.duration = Duration;
					_tweenScale.animationCurve = AnimCurve;
					_tweenScale.method = UITweener.Method.EaseInOut;

					_tweenScale.ResetToBeginning();
					// Added as a one-shot delegate, so each click's tween fires OnFinished once
					// when it ends.
					EventDelegate.Add(_tweenScale.onFinished, OnFinishedDelegate, true);
					_tweenScale.Play(true);
				}
				
				// Click Pos
				var currID = UICamera.currentTouchID;
				if (currID >= 0 && Input.touchCount > currID) {
					var touchPos = Input.GetTouch(currID);
					ClickedPosition = touchPos.position;
				} else { // On else, it's definitely standalone (keyboard or mouse pressed instead of touch)
					ClickedPosition = Input.mousePosition;
				}
			}
		}
		private void OnPress (bool isDown) {
			if (enabled) {
				if (isDown) {
					// With the default values, a press gives 95 percent of the resting scale.
					_trans.localScale = _scale * PressedScale;
				}
			}
		}
		private void OnDragOut (GameObject obj) {
			// Restores the resting scale when a press is dragged off the button.
			_trans.localScale = _scale;
		}
		
		private void ColorNormal () {
			if (Target != null) {
				if (_normalColor == default(Color)) {
					_normalColor = Target.color;
				}
				Target.color = _normalColor;
				
				AdjustSubButton(true);
			}
		}
		private void ColorDisable () {
			if (Target != null) {
			    if (_normalColor == default(Color)) {
				   _normalColor = Target.color;
			    }
				Target.color = DisabledColor;
				
				AdjustSubButton(false);
			}
		}
		#endregion

		#region Event delegate

		private void OnFinishedDelegate () {
			// Current stays set to this button after the delegates finish.
			Current = this;
			EventDelegate.Execute(OnFinished);
		}
		#endregion
    }
}

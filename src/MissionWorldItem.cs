/*
 * Shows one mission world tile. An unlocked tile shows its number or event marker, stage
 * completion count, rules text, artwork and medal badges. A locked tile shows the Game House level
 * needed to unlock it. Badge and color states come from comparing each medal's completion count
 * with the world's stage count. Pressing an enabled tile calls SelectWorld, which hands this item
 * to the MissionScreen instance.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MissionWorldItem : MonoBehaviour
	{
		[SerializeField]
		private Animation _unlockAnim;

		[Header("Active")]
		[SerializeField]
		private GameObject _activeBlock;

		[SerializeField]
		private UILabel _worldLabel;

		[SerializeField]
		private UILabel _ruleLabel;

		[SerializeField]
		private UILabel _completionLabel;

		[SerializeField]
		private UITexture _worldTexture;

		[SerializeField]
		private GameObject _completedBlock;

		[SerializeField]
		private GameObject _bronzeBlock;

		[SerializeField]
		private GameObject _silverBlock;

		[SerializeField]
		private GameObject _goldBlock;

		[SerializeField]
		private ButtonTELVILIO _accessButton;

		[SerializeField]
		private GameObject _newBlock;

		[SerializeField]
		private UISprite _borderbackgroundSprite;

		[SerializeField]
		private GameObject _blockEvent;

		[Header("Lock")]
		[SerializeField]
		private GameObject _lockBlock;

		[SerializeField]
		private UILabel _lockWorldLabel;

		[SerializeField]
		private UILabel _lockInfoLabel;

		[SerializeField]
		private UILabel _lockLevelLabel;

		public GameMissionWorld World { get; private set; }

		public UserMission.WorldData Completion { get; private set; }

		public void SetItem(GameMissionWorld world, UserMission.WorldData completion, bool locked, bool buttonEnabled)
		{
			World = world;
			Completion = completion;

			if (!locked) {
				_activeBlock.SetActive(true);
				_lockBlock.SetActive(false);

				int count = world.StageList.Count;
				int clearCount = completion.CompleteCount["Clear"];
				int bronzeCount = completion.CompleteCount["Bronze"];
				int silverCount = completion.CompleteCount["Silver"];
				int goldCount = completion.CompleteCount["Gold"];

				// A world with any DayAvailable entries shows the event block in place of its
				// number.
				if (world.DayAvailable.Count > 0) {
					_blockEvent.SetActive(true);
					_worldLabel.gameObject.SetActive(false);
				}
				else {
					_blockEvent.SetActive(false);
					_worldLabel.gameObject.SetActive(true);
					_worldLabel.text = UtilTextFormat.FormatNumber(world.WorldNo);
				}

				// Completion
				_completionLabel.text = string.Format("Completion {0}/{1}", clearCount, count);

				// Rule
				_ruleLabel.text = string.Format("*{0}*", UtilMission.GetRulesInfo(world.RulesID));

				// Finish Reward
				UtilImage.SetMissionWorld(_worldTexture, world.WorldID);
				// A medal badge shows only when that medal is held on every stage. With 5 stages,
				// a goldCount of 4 leaves the gold badge hidden; counts above the stage count
				// still pass.
				_bronzeBlock.SetActive(bronzeCount >= count);
				_silverBlock.SetActive(silverCount >= count);
				_goldBlock.SetActive(goldCount >= count);

				// The border and button colors switch only once every stage is cleared.
				UtilColor.SetBorderMissionColor(_borderbackgroundSprite, clearCount >= count);
				UtilColor.SetButtonMissionColor(_accessButton, clearCount >= count);

				// Reads the three badges set just above, so the completed block appears only when
				// all three medals cover every stage. This line must stay after those SetActive
				// calls.
				bool complete = _bronzeBlock.activeSelf && _silverBlock.activeSelf && _goldBlock.activeSelf;
				_completedBlock.SetActive(complete);

				if (buttonEnabled) {
					_accessButton.isEnabled = true;
					EventDelegate.Set(_accessButton.OnFinished, SelectWorld);
					_accessButton.SendMessage("Start");
				}
				else {
					// A disabled tile's button is greyed out through isEnabled, and no handler is
					// bound in this branch.
					_accessButton.isEnabled = false;
				}
			}
			else {
				ShowLock();
			}
		}

		/// <summary>
		/// Reads World, so it must run after SetItem has stored it.
		/// </summary>
		public void ShowLock()
		{
			_activeBlock.SetActive(false);
			_lockBlock.SetActive(true);

			_lockWorldLabel.text = string.Format("{0}. {1}", World.WorldNo, World.WorldName);
			_lockInfoLabel.text = string.Format("Reach Game House level {0} to unlock", World.GHLevel);
			_lockLevelLabel.text = World.GHLevel.ToString();
		}

		public void ShowUnlockAnim(EventDelegate.Callback callback)
		{
			_newBlock.SetActive(true);
			// The new badge appears at once and the unlock animation starts a frame later. If Play
			// returns null, the callback runs directly so the caller is not left waiting.
			UtilGeneral.RunWithOneFrameDelay(() => {
					var anim = ActiveAnimation.Play(_unlockAnim, AnimationOrTween.Direction.Forward);

					if (anim != null)
					{
						EventDelegate.Set(anim.onFinished, callback);
					}
					else
					{
						UtilGeneral.ExecuteCallback(ref callback);
					}
				});
		}

		private void SelectWorld() {
			BaseExtendScreen<MissionScreen>.GetInstance().SelectWorld(this, true);
		}
	}
}

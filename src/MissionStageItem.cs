/*
 * Shows one stage tile in a mission list. An unlocked tile shows the opponent, medal and
 * completion badges, and a locked tile shows unlock instructions. SetItem stores the stage and
 * completion first because ShowLock and SelectStage read them later. An unlocked tile's button
 * calls SelectStage, which hands both values to the MissionScreen instance.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MissionStageItem : MonoBehaviour
	{
		[SerializeField]
		private Animation _unlockAnim;

		[Header("Active")]
		[SerializeField]
		private GameObject _activeBlock;

		[SerializeField]
		private UILabel _stageLabel;

		[SerializeField]
		private UILabel _opponentLabel;

		[SerializeField]
		private UISprite _opponentSprite;

		[SerializeField]
		private GameObject _doneBlock;

		[SerializeField]
		private GameObject _completeBlock;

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

		[Header("Locked")]
		[SerializeField]
		private GameObject _lockBlock;

		[SerializeField]
		private UILabel _lockStageLabel;

		[SerializeField]
		private UILabel _lockInfoLabel;

		public GameMissionStage Stage { get; private set; }

		/// <summary>
		/// Kept for SelectStage, which passes it on when the tile is pressed.
		/// </summary>
		private UserMission.StageData _completion;

		public void SetItem(GameMissionStage stage, UserMission.StageData completion, bool locked)
		{
			Stage = stage;
			_completion = completion;

			if (!locked)
			{
				_activeBlock.SetActive(true);
				_lockBlock.SetActive(false);
				// The zero-based StageIndex is shown one higher, so index 0 reads "W - 1".
				_stageLabel.text = string.Format("{0} - {1}", stage.WorldDisplay, stage.StageIndex + 1);
				_opponentLabel.text = stage.Opponent.TeamData.Name;
				UtilImage.SetLogo(_opponentSprite, stage.Opponent.TeamData.Logo);

				bool clear = completion.Completion.Contains("Clear");
				bool bronze = completion.Completion.Contains("Bronze");
				bool silver = completion.Completion.Contains("Silver");
				bool gold = completion.Completion.Contains("Gold");
				_bronzeBlock.SetActive(bronze);
				_silverBlock.SetActive(silver);
				_goldBlock.SetActive(gold);
				UtilColor.SetButtonMissionColor(_accessButton, clear);
				UtilColor.SetBorderMissionColor(_borderbackgroundSprite, clear);

				// Holding all three medals shows the complete badge ahead of clear. Clear alone
				// shows the done badge, and otherwise neither badge shows.
				if (bronze && silver && gold)
				{
					_completeBlock.SetActive(true);
					_doneBlock.SetActive(false);
				}
				else if (clear)
				{
					_completeBlock.SetActive(false);
					_doneBlock.SetActive(true);
				}
				else
				{
					_completeBlock.SetActive(false);
					_doneBlock.SetActive(false);
				}

				EventDelegate.Set(_accessButton.OnFinished, SelectStage);

				_accessButton.isEnabled = true;
				// DontRequireReceiver stops the message from raising an error when nothing on the
				// button handles Start.
				_accessButton.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				ShowLock();
			}
		}

		/// <summary>
		/// Reads Stage, so it must run after SetItem has stored it.
		/// </summary>
		public void ShowLock()
		{
			_activeBlock.SetActive(false);
			_lockBlock.SetActive(true);
			string world = Stage.WorldDisplay;

			_lockStageLabel.text = string.Format("{0} - {1}", world, Stage.StageIndex + 1);
			// The hint names the previous stage. For StageIndex 2 the tile reads "W - 3" and the
			// hint reads "Clear W - 2 to unlock".
			_lockInfoLabel.text = string.Format("Clear {0} - {1} to unlock", world, Stage.StageIndex);
		}

		public void ShowUnlockAnim(EventDelegate.Callback callback)
		{
			_newBlock.SetActive(true);
			// The new badge shows at once and the animation starts a frame later. If Play returns
			// null, the callback runs immediately, so the caller still continues without an
			// animation.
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

		public void SelectStage()
		{
			var missionScreen = BaseExtendScreen<MissionScreen>.GetInstance();
			missionScreen.SelectStage(Stage, _completion, true);
		}
	}
}

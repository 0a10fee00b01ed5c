/*
 * Plays one podium's summon reveal by firing a trigger on the podium animator and a pose on the
 * figure's viewer. SkipAnimation plays the same reveal at speed 9000, then restores normal speed
 * after 0.2 seconds. ResetAnim fires the reset trigger and restores speed at once.
 */
using UnityEngine;

namespace TELVILIO
{
	public class Podium : MonoBehaviour
	{
		private const int _maxSpeed = 9000;

		public Animator Anim;
		public GHFigureContainer Figure;
		public GameObject VFX;

		public void PlayAnimation(int randomPose)
		{
			Anim.SetTrigger("triggerSummoned");
			this.Figure.CurrentFigure.Viewer.PlayRandomSummonPose(randomPose);
		}

		public void SkipAnimation(int pose)
		{
			Anim.SetTrigger("triggerSummoned");
			this.Figure.CurrentFigure.Viewer.PlayRandomSummonPose(pose);

			Anim.speed = _maxSpeed;
			this.Figure.CurrentFigure.Viewer.Anim.speed = _maxSpeed;

			// Invoke looks the method up by name, so renaming ResetAnimSpeed would leave both
			// animators running at 9000.
			Invoke("ResetAnimSpeed", 0.2f);
		}

		public void InitFigure(SelfUserPlayerData playerData)
		{
			this.Figure.InitCustomFigure(playerData);
		}

		public void SetActiveVFX(bool isActive)
		{
			VFX.SetActive(isActive);
		}

		public void ResetAnim()
		{
			Anim.SetTrigger("triggerReset");
			ResetAnimSpeed();
		}

		public void ResetAnimSpeed()
		{
			Anim.speed = 1;
			this.Figure.CurrentFigure.Viewer.Anim.speed = 1;
		}
	}
}

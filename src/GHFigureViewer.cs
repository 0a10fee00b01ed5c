/*
 * Wraps the figure's Animator and sets its parameters by name, so each name used here must match a
 * parameter in the assigned controller.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GHFigureViewer : MonoBehaviour
	{
		public Animator Anim;

		public void SetSpeed (float speed)
		{
			Anim.SetFloat("moveSpeed", speed);
		}

		// Idle poses
		public void PlayerIdle1 ()
		{
			Anim.SetTrigger("TriggerIdle1");
		}

		public void PlayerIdle2 ()
		{
			Anim.SetTrigger("TriggerIdle2");
		}

		public void PlayerIdleRare ()
		{
			Anim.SetTrigger("TriggerIdleRare");
		}

		public void PlayerIdleThinking ()
		{
			Anim.SetTrigger("TriggerIdleThinking");
		}

		public void PlayerAnimationTrigger (string anim)
		{
			Anim.SetTrigger(anim);
		}

		public void PlayerAnimationBool (string anim, bool isTrue)
		{
			Anim.SetBool(anim, isTrue);
		}

		public void PlayerGachaSummoned ()
		{
			Anim.SetTrigger("TriggerGacha");
		}

		public void DisableRootMotion ()
		{
			// Snaps the animated transform back onto this object's position and rotation before
			// turning root motion off, which discards the movement it had built up.
			Anim.transform.position = transform.position;
			Anim.transform.rotation = transform.rotation;
			Anim.applyRootMotion = false;
		}

		public void EnableRootMotion ()
		{
			Anim.applyRootMotion = true;
		}

		public void SetActiveAnim (bool isActive)
		{
			Anim.enabled = isActive;
		}

		public void PlayRandomSummonPose (int randomPose)
		{
			Anim.SetTrigger("TriggerGacha");
			// Fires the gacha trigger together with the summonPose integer the caller passes in.
			Anim.SetInteger("summonPose", randomPose);
		}
	}
}

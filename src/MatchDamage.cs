/*
 * Pooled floating damage number. ShowDamage sets the text and colour by damage type and plays an
 * animation. When the animation finishes, the object hands itself back to the match pool rather
 * than being destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class MatchDamage : MonoBehaviour
	{
		public UILabel DamageLabel;

		public Animation Anim;

		public DamageType Type;

		public List<string> AnimList;

		public enum DamageType
		{
			Normal,
			Miss,
			Critical
		}

		/// <summary>
		/// Editor helper that copies the names of all clips on Anim into AnimList, which ShowDamage
		/// chooses from at random.
		/// </summary>
		[ContextMenu("Fill Anim List")]
		private void FillAnimList()
		{
			AnimList = new List<string>();
			foreach (AnimationState animationState in Anim)
			{
				AnimList.Add(animationState.name);
			}
		}

		public void ShowDamage(int damage)
		{
			gameObject.SetActive(true);

			string animName, str;
			switch (Type)
			{

				case DamageType.Normal:
					animName = AnimList[Random.Range(0,AnimList.Count)];
					str = damage.ToString();
					Color color;
					// Colour bands are 0–30, 31–50, 51–70 and 71 or more.
					if (damage < 31)
					{
						color = new Color32(255, 255, 255, 255);
					}
					else if (damage < 51)
					{
						color = new Color32(255, 252, 0, 255);
					}
					else if (damage < 71)
					{
						color = new Color32(255, 156, 0, 255);
					}
					else
					{
						color = new Color32(255, 72, 0, 255);
					}

					Anim[animName].speed = 0.67f;
					DamageLabel.color = color;
					DamageLabel.text = str;
					var normalActive = ActiveAnimation.Play(Anim, animName, AnimationOrTween.Direction.Forward);
					// EventDelegate.Set replaces earlier callbacks, so a reused instance does not
					// collect several return-to-pool calls.
					EventDelegate.Set(normalActive.onFinished, Destroy);
					break;
				case DamageType.Miss:
					animName = AnimList[Random.Range(0,AnimList.Count)];
					str = "miss";

					Anim[animName].speed = 1f;
					DamageLabel.text = str;
					var missActive = ActiveAnimation.Play(Anim, animName, AnimationOrTween.Direction.Forward);
					EventDelegate.Set(missActive.onFinished, Destroy);
					break;
				case DamageType.Critical:
					str = damage.ToString();
					DamageLabel.text = str;
					// The critical case plays Anim's default clip at whatever speed it already
					// has.
					var critActive = ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
					EventDelegate.Set(critActive.onFinished, Destroy);
					break;

			}
		}

		private void Destroy()
		{
			// The instance is handed back to the pool for reuse instead of being removed.
			MatchPool.GetInstance().StoreDamage(this);
		}
	}
}

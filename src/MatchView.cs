/*
 * Holds match scene views: clones ten player viewers from a template, places the focus marker on
 * the focused player, and takes trait target lines and explosive markers from the match screen's
 * asset pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class MatchView : MonoBehaviour
	{
		public PlayerViewer PlayerTemplate;
		public Transform FocusIndicator;
		public CameraController Cam;
		public BombController Bomb;
		public Transform ExplosiveContainer;
		public Transform PlayerContainer;

		[Space]
		public UtilLineCurve.CurveData TraitTargetCurve;
		public FormulaCurve AbilityCurve;

		public MatchPool AssetPool
		{
			get;
			private set;
		}

		public PlayerViewer[] PlayerList
		{
			get;
			private set;
		}

		public void Initialize()
		{
			PlayerList = new PlayerViewer[10];

			for (int i = 0; i < 10; i++)
			{
				PlayerList[i] = UtilGeneral.InstantiateObject<PlayerViewer>(PlayerTemplate.gameObject, PlayerContainer);
			}

			// The template is destroyed once cloned, leaving only the ten copies under
			// PlayerContainer.
			Destroy(PlayerTemplate.gameObject);

			AssetPool = BaseExtendScreen<MatchScreen>.GetInstance().AssetPool;
		}

		public void SetPlayerFocus(PlayerController player)
		{
			if (player == null)
			{
				FocusIndicator.gameObject.SetActive(false);
			}
			else
			{
				FocusIndicator.gameObject.SetActive(true);
				// Reparenting with zeroed local position and unit scale makes the marker sit on
				// the viewer and move with it.
				FocusIndicator.parent = player.Viewer.transform;
				FocusIndicator.localPosition = Vector3.zero;
				FocusIndicator.localScale = Vector3.one;
			}
		}

		public List<LineRenderer> GenerateTraitTargeting(PlayerController activator, IEnumerable<PlayerController> affectedPlayer)
		{
			var list = new List<LineRenderer>();

			foreach (var player in affectedPlayer)
			{
				if (player == activator)
				{
					continue;
				}

				var target = AssetPool.GetTraitTarget();
				target.gameObject.SetParent(transform, 26);

				// Lines run between points 1.5 units above each player's move position; the
				// activator itself gets no line.
				Vector3 startPos = activator.MovePosition + Vector3.up * 1.5f;
				Vector3 endPos = player.MovePosition + Vector3.up * 1.5f;

				UtilLineCurve.SetLineSegment(target, startPos, endPos, 0f, TraitTargetCurve);

				list.Add(target);
			}

			return list;
		}

		public ExplosiveController GenerateExplosiveControl()
		{
			var explossive = AssetPool.GetExplosiveFocus();
			explossive.gameObject.SetParent(ExplosiveContainer);
			return explossive;
		}
	}
}

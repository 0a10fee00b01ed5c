/*
 * Shows feedback for NGUI touches. A press or a drag end spawns a pooled particle at the last
 * event position, and while pressed, a single trail object follows that position each frame.
 * Release and drag end hide the trail and clear _isOnPress, the flag Update checks.
 */
using UnityEngine;

namespace TELVILIO
{
	public class FeedbackTouch : MonoBehaviour
	{
		public Transform TouchPool;

		public float DragTimeLimit = 0.1f;

		private TimePoolItem _particle;
		private Camera _cam;
		private ObjectPool<TimePoolItem> _touchPool;
		private GameObject _trailParticle;

		private bool _isOnPress;

		private void Start ()
		{
			// Static NGUI events; OnDestroy unsubscribes them, so the handlers do not outlive this
			// object.
			UICamera.onPress += PressParticle;
			UICamera.onDragEnd += DragEnd;

			// The camera that draws this object's layer turns screen touch positions into world
			// positions for both the particles and the trail.
			_cam = NGUITools.FindCameraForLayer(gameObject.layer);

			// Pool of ten touch particles parented to TouchPool; ShowParticle then moves each one
			// it is given under this object.
			_touchPool = new ObjectPool<TimePoolItem>("Prefab 3D/Touch Particle", 10, TouchPool);
			_trailParticle = UtilGeneral.InstantiateObject("Prefab 3D/Trail Particle", transform);
			_trailParticle.SetActive(false);
		}

		private void OnDestroy ()
		{
			UICamera.onPress -= PressParticle;
			UICamera.onDragEnd -= DragEnd;
		}

		private void Update ()
		{
			if ( _isOnPress )
			{
				var worldPos = _cam.ScreenToWorldPoint(UICamera.lastEventPosition);
				_trailParticle.transform.position = worldPos;
			}
		}

		private void PressParticle (GameObject g, bool state)
		{
			if ( state )
			{
				ShowParticle(_touchPool.GetFromPool().gameObject);
				_trailParticle.SetActive(true);
				_isOnPress = true;
			}
			else
			{
				_trailParticle.SetActive(false);
				_isOnPress = false;
			}
		}

		private void DragEnd (GameObject g)
		{
			ShowParticle(_touchPool.GetFromPool().gameObject);
			_trailParticle.SetActive(false);
			_isOnPress = false;
		}

		private void ShowParticle (GameObject particle)
		{
			var worldPos = _cam.ScreenToWorldPoint(UICamera.lastEventPosition);

			UtilGeneral.SetParent(particle, transform);
			particle.transform.position = worldPos;
		}
	}
}

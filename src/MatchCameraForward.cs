/*
 * Keeps this object on a target's position. When the gap grows past DistLimit it jumps to the
 * target and asks a CameraEasing to ease from where it stood before.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchCameraForward : MonoBehaviour
    {
        public CameraEasing Easing;

        public float DistLimit = 0.5f;

        private Transform _target;

        /// <summary>
        /// The target must be non-null, because SetPosition reads its position at once.
        /// CancelTarget stops the following.
        /// </summary>
        public void SetTarget(Transform target)
        {
            _target = target;
            SetPosition();
        }

        public void CancelTarget()
        {
            _target = null;
        }

        private void Reposition()
        {
            // Read before SetPosition moves this object, so that StartEase gets the pre-jump
            // position.
            Vector3 position = Easing.transform.position;
            SetPosition();
            Easing.StartEase(position, CameraEasing.EaseType.Facing);
        }

        private void SetPosition()
        {
            base.transform.position = _target.position;
        }

        public void LateUpdate()
        {
            // No reposition happens until the gap from UtilMatch.GetXZDistance exceeds DistLimit,
            // so smaller drifts leave the object in place.
            if (_target != null && UtilMatch.GetXZDistance(_target.position, base.transform.position) > DistLimit)
            {
                Reposition();
            }
        }
    }
}

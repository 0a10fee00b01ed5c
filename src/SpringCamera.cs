/*
 * Eases the camera toward a target position with NGUI's spring interpolation while EnableSpring is
 * on. Each frame it also casts a ray from the viewport center, and any hit pins the target to the
 * current position, which halts the motion.
 */
using UnityEngine;

namespace TELVILIO {

    public class SpringCamera : MonoBehaviour {
        private const float MaxDistance = 1000f;

        public float Strength;
        public Camera Cam;
        public bool EnableSpring {
            get;
            set;
        }

        private Transform _trans;
        private Vector3 _target;
        private int _mask;
        private readonly Vector3 Center = new Vector3(0.5f, 0.5f, 0f);

        private void Awake() {
            EnableSpring = false;
            // The raycast tests only layer bit 25, triggers included.
            _mask = 1 << 25;
            _trans = transform;
            _target = _trans.position;
        }

        private void Update() {
            if (EnableSpring) {
                AdvanceTowardTarget();
            }

            CheckCollision();
        }

        private void AdvanceTowardTarget() {
            float delta = RealTime.deltaTime;

            var before = _trans.position;
            var after = NGUIMath.SpringLerp(_trans.position, _target, Strength, delta);

            // Within about 0.07 units (0.005 squared distance) the camera snaps onto the target
            // and the spring turns off.
            if ((after - _target).sqrMagnitude < 0.005f) {
                after = _target;
                EnableSpring = false;
            }

            _trans.position = after;
        }

        private void CheckCollision() {
            Ray ray = Cam.ViewportPointToRay(Center);
            bool hit = Physics.Raycast(ray, MaxDistance, _mask, QueryTriggerInteraction.Collide);
            if (hit) {
                _target = _trans.position;
            }
        }
    }

}

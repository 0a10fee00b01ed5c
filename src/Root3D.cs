/*
 * Scales this object and sets camera field of view to fit the screen against a reference aspect.
 * This runs once in Start, in the editor too.
 */
using UnityEngine;

namespace TELVILIO {
    [ExecuteInEditMode]
    public class Root3D : MonoBehaviour {
        [SerializeField] private Camera[] _perspectiveCamera;

        [SerializeField] private float _ratioWidth = 16f;
        [SerializeField] private float _ratioHeight = 9f;

        [SerializeField] private float _perspectiveFOV = 20f;

        void Start() {
            AdjustScale();
        }

        private void AdjustScale() {
            Vector2 screenSize = NGUITools.screenSize;

            // 1 at the reference aspect; a 2340x1080 screen gives (2340 * 9) / (1080 * 16) ≈ 1.22.
            float scaleRatio = (screenSize.x * _ratioHeight) / (screenSize.y * _ratioWidth);

            transform.localScale = Vector3.one * scaleRatio;

            if (_perspectiveCamera != null) {
                foreach (Camera cam in _perspectiveCamera) {
                    // The field of view shrinks as the scale grows: 20 / 1.22 ≈ 16.4 degrees.
                    cam.fieldOfView = _perspectiveFOV / scaleRatio;
                }
            }
        }
    }
}

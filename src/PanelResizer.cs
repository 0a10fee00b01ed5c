/*
 * Sizes an NGUI panel to match a widget's rectangle, running in the editor as well. A resize is
 * queued by UpdateSize or by enabling with OnEnable anchors, and is applied in LateUpdate. Widgets
 * set to update anchors OnUpdate resize every frame.
 */
using UnityEngine;

namespace TELVILIO {
    [ExecuteInEditMode]
    public class PanelResizer : MonoBehaviour {
        public UIPanel Panel;
        public UIWidget Widget;

        private bool _updateAnchor;

        private void Awake() {
            _updateAnchor = false;
        }

        public void UpdateSize() {
            _updateAnchor = true;
        }

        private void OnEnable() {
            if (Widget == null || Panel == null) {
                return;
            }

            if (Widget.updateAnchors == UIRect.AnchorUpdate.OnEnable) {
                _updateAnchor = true;
            }
        }

        private void LateUpdate() {
            if (Widget == null || Panel == null) {
                return;
            }

            // The flag is cleared after one adjustment, so a queued resize runs only once.
            if (_updateAnchor || Widget.updateAnchors == UIRect.AnchorUpdate.OnUpdate) {
                AdjustSize();
                _updateAnchor = false;
            }
        }

        [ContextMenu("Update Size")]
        void AdjustSize() {
            Vector2 pivot = Widget.pivotOffset;

            float width = Widget.width;
            float height = Widget.height;

            // Shifts the rectangle from the widget's pivot to its centre: a 200x100 widget with
            // pivot (0, 0) gives (100, 50), and a centred pivot gives (0, 0).
            Vector2 newPos = new Vector2(width * (0.5f - pivot.x), height * (0.5f - pivot.y));
            Panel.SetRect(newPos.x, newPos.y, width, height);
        }
    }
}

/*
 * Lays out the active widgets of WidgetList in a row or a column centred on zero plus ShiftValue,
 * spacing them by their width or height and by Margin. Inactive widgets are skipped and keep their
 * positions. Arrange runs from the context menu or from code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class ItemArrange : MonoBehaviour
    {
        public enum ArrangeEnum
        {
            ArrangeVertical,
            ArrangeHorizontal,
        }

        public List<UIWidget> WidgetList;

        public ArrangeEnum Direction = ArrangeEnum.ArrangeHorizontal;
        public float Margin;

        public float ShiftValue;

        [ContextMenu("Arrange")]
        public void Arrange()
        {
            if (WidgetList == null)
            {
                Debug.LogError("Widget must be filled first");
                return;
            }

            // Each active widget takes its GetLength, which already includes 2 × Margin, plus
            // another 2 × Margin. Example, horizontal, Margin 10, widths 100 and 50: lengths 120
            // and 70, total 230, start −115. The first centre lands at −45 and the second at 70,
            // and the row ends at 115, so it is centred.
            float totalLength = 0.0f;
            foreach (var widget in WidgetList)
            {
                if (!widget.gameObject.activeSelf)
                    continue;

                totalLength += 2.0f * Margin + GetLength(widget);
            }

            float startSpot = -(totalLength / 2.0f) + ShiftValue;

            foreach (var widget in WidgetList)
            {
                if (!widget.gameObject.activeSelf)
                    continue;

                float length = GetLength(widget) / 2.0f;
                startSpot += Margin + length;
                SetPosition(widget, startSpot);
                startSpot += Margin + length;
            }
        }

        private float GetLength(UIWidget widget)
        {
            switch (Direction)
            {
            case ArrangeEnum.ArrangeVertical:
                return widget.height + 2.0f * Margin;
            case ArrangeEnum.ArrangeHorizontal:
                return widget.width + 2.0f * Margin;
            }

            return 0f;
        }

        private void SetPosition(UIWidget widget, float posValue)
        {
            Vector3 currPos = widget.transform.localPosition;
            switch (Direction)
            {
            case ArrangeEnum.ArrangeVertical:
                // Vertical layout negates the position so the first widget sits at the top, since
                // local y grows upward.
                currPos.y = -posValue;
                break;
            case ArrangeEnum.ArrangeHorizontal:
                currPos.x = posValue;
                break;
            }

            widget.transform.localPosition = currPos;
        }
    }
}

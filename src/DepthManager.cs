/*
 * Moves a group of NGUI widgets to a new depth together while keeping their relative order.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;

    public class DepthManager : MonoBehaviour
    {
        public UIWidget MainWidget;
        public List<UIWidget> WidgetList;

        [ContextMenu("Quick Setup")]
        public void QuickSetup()
        {
            if (!this.gameObject.activeSelf)
            {
                Debug.LogError("Please activate GameObject before running this function");
                return;
            }

            this.WidgetList = UtilGeneral.GetComponentRecursive<UIWidget>(this.transform);
            this.MainWidget = null;

            foreach (var widget in this.WidgetList)
            {
                if (this.MainWidget == null || widget.depth < this.MainWidget.depth)
                {
                    this.MainWidget = widget;
                }
            }
        }

        /// <summary>
        /// Shifts each widget by the same offset so that MainWidget lands on the given depth.
        /// Example: main at 5 with target 20 adds 15, so a widget at 7 moves to 22.
        /// </summary>
        public void SetDepth(int depth)
        {
            var currentDepth = this.MainWidget.depth;

            foreach (var widget in this.WidgetList)
            {
                widget.depth += depth - currentDepth;
            }
        }
    }
}

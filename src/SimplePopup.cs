/*
 * Extends the base depth setup so each listed panel gets its own depth, and the popup moves under
 * the given parent.
 */
namespace TELVILIO
{
using System.Linq;
using UnityEngine;

public class SimplePopup : BasePopup
{
    public UIPanel[] Panels;

    public override void SetDepth(int depth, Transform parent)
    {
        base.SetDepth(depth, parent);

        for (int iIndex = 0; iIndex < Panels.Length; iIndex++)
        {
            // Example: depth 3 gives the panels 30, 31 and 32 in array order. QuickSetup sorts
            // that array by the panels' existing depth.
            Panels[iIndex].depth = depth * 10 + iIndex;
        }
        UtilGeneral.SetParent(this.gameObject, parent);
    }
    
    [ContextMenu("Quick Setup")]
    private void QuickSetup()
    {
        var panels = UtilGeneral.GetComponentRecursive<UIPanel>(transform);
        Panels = (from panel in panels
                  orderby panel.depth
                  select panel).ToArray();
    }
}
}

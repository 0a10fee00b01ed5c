/*
 * Base for popups: it stores the depth it is given and, on Close, asks BaseScreen to hide the
 * popup before running the stored OnClose callback.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BasePopup : MonoBehaviour
    {
        [HideInInspector]
        public BaseScreen.PanelData PanelData;

        protected int PopupDepth;
        protected EventDelegate.Callback OnClose;

        public virtual void SetDepth(int depth, Transform parent)
        {
            PopupDepth = depth;
        }

        public int GetDepth()
        {
            return PopupDepth;
        }

        public virtual void Close()
        {
            BaseScreen.GetBaseInstance().HidePopup();
            UtilGeneral.ExecuteCallback(ref OnClose);
        }
    }
}

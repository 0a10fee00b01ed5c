/*
 * Gives access to the label that shows a simple notification's text.
 */
using UnityEngine;

namespace TELVILIO {
    public class SimpleNotificationItem : MonoBehaviour {
        public UILabel Label;
    }
}

/*
 * A toggle visual that also holds a notification icon.
 */
using UnityEngine;

namespace TELVILIO {
public class BlockNotifToggleVisual : BlockToggleVisual {

	public SimpleNotificationItem NotifIcon;
}

}

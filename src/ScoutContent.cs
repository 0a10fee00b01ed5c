/*
 * Base for scout screen panels, which redraw their state in Refresh.
 */
using UnityEngine;

namespace TELVILIO
{
	public abstract class ScoutContent : MonoBehaviour
	{
		public abstract void Refresh();
	}
}

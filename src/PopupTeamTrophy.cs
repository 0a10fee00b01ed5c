namespace TELVILIO
{
	using UnityEngine;

	/// <summary>
	/// Trophy tab of the team profile; its Unity callbacks are empty.
	/// </summary>
	public class PopupTeamTrophy : MonoBehaviour
	{
		#region Unity

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		#endregion
	}
}

using UnityEngine;
namespace TELVILIO
{
    /// <summary>
    /// Marker transforms for one outside area, read through PellanoModel.Entrance and Spawn.
    /// </summary>
    public class PellanoOutAreaModel : MonoBehaviour
    {
        public Transform Entrance;
        public Transform SpawnPoint;
        public Transform MailboxPoint;
    }
}

using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Editor helper invoked from the component context menu.
    /// </summary>
    public class FurniturePositionCorrector : MonoBehaviour
    {
        public Transform Target;
        public BoxCollider Collider;

        [ContextMenu("Correct Position")]
        public void CorrectPosition()
        {
            transform.position = Target.position;
            // Sets the collider center's X and Z to world coordinates, while the center itself is
            // in local space.
            Collider.center = new Vector3(transform.position.x, Collider.center.y, transform.position.z);
        }
    }
}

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
            // Sets the collider center's X and Z to this object's position, converted into the
            // collider's local space.
            Vector3 localPosition = Collider.transform.InverseTransformPoint(transform.position);
            Collider.center = new Vector3(localPosition.x, Collider.center.y, localPosition.z);
        }
    }
}

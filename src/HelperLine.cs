/*
 * Editor helper that marks a point with a magenta sphere and a white two-unit line along its
 * forward axis. It can turn itself to face the End transform, every frame in edit mode too when
 * AutoAdjustRotation is set, or once from the context menu.
 */
using UnityEngine;

namespace TELVILIO
{
    [ExecuteInEditMode]
    public class HelperLine : MonoBehaviour
    {
        public Transform End;
        public bool AutoAdjustRotation;

        private void Update()
        {
            if (AutoAdjustRotation)
            {
                AdjustRotation();
            }
        }

        [ContextMenu("Adjust Rotation")]
        private void AdjustRotation()
        {
            transform.localRotation = Quaternion.LookRotation(End.position - transform.position);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(transform.position, 0.05f);

            Vector3 backPos = transform.position - transform.forward;
            Vector3 forwPos = transform.position + transform.forward;

            Gizmos.color = Color.white;
            Gizmos.DrawLine(backPos, forwPos);
        }
    }
}

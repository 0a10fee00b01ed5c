/*
 * Holds two endpoint transforms. CreateLinkData builds, at runtime, a root GameObject carrying
 * this component with child GameObjects named Start and End placed at the given world points.
 */
using UnityEngine;

namespace TELVILIO
{
    public class NavMeshLink : MonoBehaviour
    {
        public Transform Start;

        public Transform End;

        public static NavMeshLink CreateLinkData(Vector3 startLink, Vector3 endLink)
        {
            NavMeshLink navMeshLink = new GameObject("NavMeshLink").AddComponent<NavMeshLink>();
            navMeshLink.Start = GetTransform("Start", startLink, navMeshLink.transform);
            navMeshLink.End = GetTransform("End", endLink, navMeshLink.transform);
            return navMeshLink;
        }

        private static Transform GetTransform(string name, Vector3 linkPoint, Transform parent)
        {
            GameObject gameObject = new GameObject(name);
            // The parent is set before the world position, so the child ends up exactly at
            // linkPoint whatever the parent's transform. The scale is then reset to one after
            // parenting.
            gameObject.transform.parent = parent;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.position = linkPoint;
            return gameObject.transform;
        }
    }
}

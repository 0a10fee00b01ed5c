// Stands in for Unity's Camera. Nothing is drawn headless; a camera keeps its settings, and its
// projections are plain pinhole (or orthographic) maths from its transform over the whole screen,
// so callers get finite answers. Camera.main is the first live camera tagged "MainCamera", or,
// when none is tagged, the first live camera made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> AllCameras = new List<Camera>();

        public Camera()
        {
            fieldOfView = 60f;
            orthographicSize = 5f;
            rect = new Rect(0f, 0f, 1f, 1f);
            lock (AllCameras)
            {
                AllCameras.Add(this);
            }
        }

        public static Camera main
        {
            get
            {
                lock (AllCameras)
                {
                    AllCameras.RemoveAll(c => c == null);
                    Camera first = null;
                    foreach (Camera c in AllCameras)
                    {
                        if ((object)c.gameObject == null || c.gameObject._isAsset || !c.isActiveAndEnabled)
                        {
                            continue;
                        }
                        if (c.CompareTag("MainCamera"))
                        {
                            return c;
                        }
                        if (first == null)
                        {
                            first = c;
                        }
                    }
                    return first;
                }
            }
        }

        public float depth { get; set; }

        public float fieldOfView { get; set; }

        public float orthographicSize { get; set; }

        // src never makes a camera orthographic; kept for the projection maths.
        internal bool orthographic { get; set; }

        public Rect rect { get; set; }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreen(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        /// <summary>Viewport x/y in 0..1 across the view, z the distance along the view axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z);
            float halfW = halfH * Aspect();
            if (halfH == 0f || float.IsNaN(halfH))
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(0.5f + 0.5f * local.x / halfW, 0.5f + 0.5f * local.y / halfH, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            float halfW = halfH * Aspect();
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            if (orthographic)
            {
                Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, 0f));
                return new Ray(start, transform.rotation * Vector3.forward);
            }
            return new Ray(transform.position, near - transform.position);
        }

        // Half the view height at distance z along the view axis.
        private float HalfHeight(float z)
        {
            if (orthographic)
            {
                return orthographicSize;
            }
            return z * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
        }

        private static float Aspect()
        {
            return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        }

        private static Vector3 ScreenToViewport(Vector3 p)
        {
            return new Vector3(Screen.width > 0 ? p.x / Screen.width : 0f, Screen.height > 0 ? p.y / Screen.height : 0f, p.z);
        }

        private static Vector3 ViewportToScreen(Vector3 p)
        {
            return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        }
    }
}

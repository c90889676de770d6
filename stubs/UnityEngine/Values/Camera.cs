// Stand-in for UnityEngine.Camera and RectTransformUtility (Unity engine, not rebuilt): an orthographic camera
// looking along +z, unrotated; the screen is Screen.width x Screen.height pixels, origin bottom left.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();

        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private float m_Depth;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public Camera()
        {
            all.Add(this);
        }

        /// <summary>The first enabled camera active in the scene, those tagged "MainCamera" first.</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                Camera first = null;
                foreach (var c in all)
                {
                    if (c.gameObject == null || !c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    first ??= c;
                }
                return first;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FindAll(c => c.gameObject != null && c.isActiveAndEnabled).ToArray();
            }
        }

        public static int allCamerasCount => allCameras.Length;

        public bool orthographic
        {
            get => m_Orthographic;
            set => m_Orthographic = value;
        }

        public float orthographicSize
        {
            get => m_OrthographicSize;
            set => m_OrthographicSize = value;
        }

        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = value;
        }

        public float nearClipPlane
        {
            get => m_NearClipPlane;
            set => m_NearClipPlane = value;
        }

        public float farClipPlane
        {
            get => m_FarClipPlane;
            set => m_FarClipPlane = value;
        }

        public float depth
        {
            get => m_Depth;
            set => m_Depth = value;
        }

        public Color backgroundColor
        {
            get => m_BackgroundColor;
            set => m_BackgroundColor = value;
        }

        public float aspect => (float)Screen.width / Screen.height;

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        /// <summary>World units per screen pixel.</summary>
        private float UnitsPerPixel => m_OrthographicSize / (Screen.height / 2f);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(
                cam.x + (position.x - Screen.width / 2f) * k,
                cam.y + (position.y - Screen.height / 2f) * k,
                cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(
                (position.x - cam.x) / k + Screen.width / 2f,
                (position.y - cam.y) / k + Screen.height / 2f,
                position.z - cam.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
            => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 ViewportToScreenPoint(Vector3 position)
            => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);

        public Vector3 WorldToViewportPoint(Vector3 position) => ScreenToViewportPoint(WorldToScreenPoint(position));

        public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(ViewportToScreenPoint(position));
    }

    public static class RectTransformUtility
    {
        /// <summary>Without a camera (overlay canvas) a world position is already in screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

        /// <summary>The world point under a screen point, on the plane of the rectangle.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect == null ? 0f : rect.position.z;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            }
            else
            {
                Vector3 w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
                worldPoint = new Vector3(w.x, w.y, z);
            }
            return true;
        }

        /// <summary>The screen point in the rectangle's local space (pivot at the origin).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null || !ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
            => RectangleContainsScreenPoint(rect, screenPoint, null);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
    }
}

// Stand-in for UnityEngine.Camera and RectTransformUtility (Unity engine, not rebuilt): an orthographic camera
// looking along +z, unrotated; the screen is Screen.width x Screen.height pixels, origin bottom left.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();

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

        public bool orthographic { get; set; } = true;

        public float orthographicSize { get; set; } = 5f;

        /// <summary>World units per screen pixel.</summary>
        private float UnitsPerPixel => orthographicSize / (Screen.height / 2f);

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
    }
}

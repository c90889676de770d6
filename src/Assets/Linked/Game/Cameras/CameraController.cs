/*
 * Pans the object this is attached to by dragging with the left mouse button and zooms the
 * orthographic camera with the scroll wheel, keeping x and y within moveLimitMin and moveLimitMax.
 * Update does neither while IsLocked is true. A drag starts only when the press lands off the UI.
 * Zoom is skipped while the pointer is over UI, and zooming keeps the world point under the cursor
 * in place where the limits allow. IsPointerOverUI uses the EventSystem's own check and then a
 * raycast through every registered raycaster.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [Header("Movement")]
    public float dragSpeed = 0.5f;
    public Vector2 moveLimitMin = new Vector2(-50f, -50f);
    public Vector2 moveLimitMax = new Vector2(50f, 50f);

    [Header("Zoom")]
    public Camera cam;
    public float zoomSpeed = 5f;
    public float minZoom = 5f;
    public float maxZoom = 20f;

    private Vector3 lastMousePosition;
    private bool isDragging;

    public bool IsLocked { get; set; }
    private void Update()
    {
        if (IsLocked)
            return;

        HandleDrag();
        HandleZoom();
    }

    private void HandleDrag()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPointerOverUI())
            {
                isDragging = true;
                // The drag anchor is stored in world space so deltas compare world points, not
                // pixels.
                lastMousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                isDragging = false;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }

        if (isDragging && Input.GetMouseButton(0))
        {
            Vector3 currentMousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
            // If the cursor moves 2 world units right, delta.x is -2, and with dragSpeed 0.5 the
            // camera moves 1 unit left, so the scene follows the cursor.
            Vector3 delta = lastMousePosition - currentMousePosition;

            Vector3 newPosition = transform.position + delta * dragSpeed;
            newPosition.x = Mathf.Clamp(newPosition.x, moveLimitMin.x, moveLimitMax.x);
            newPosition.y = Mathf.Clamp(newPosition.y, moveLimitMin.y, moveLimitMax.y);

            transform.position = newPosition;
            // Resampled after the move because the same screen point now maps to a new world
            // point; reusing currentMousePosition would add the camera's own shift to the next
            // delta.
            lastMousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    private void HandleZoom()
    {
        if (IsPointerOverUI())
        {
            return;
        }

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (Mathf.Abs(scroll) > 0)
        {
            // Keep track of the point under the cursor before zooming
            Vector3 preZoomMouse = cam.ScreenToWorldPoint(Input.mousePosition);
            // Scrolling up gives a positive value and a smaller size, which zooms in: size 10,
            // scroll 0.1 and zoomSpeed 5 give 9.5, clamped to 5 through 20.
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - scroll * zoomSpeed, minZoom, maxZoom);

            // Keep track of the point under the cursor after zooming
            Vector3 postZoomMouse = cam.ScreenToWorldPoint(Input.mousePosition);

            // Adjust the camera position by the difference
            transform.position += (preZoomMouse - postZoomMouse);

            // Ensure the new camera position is within the move limits after zooming
            Vector3 clampedPosition = transform.position;
            // Clamping after the cursor-anchored shift means that near a limit the point under the
            // cursor can drift.
            clampedPosition.x = Mathf.Clamp(clampedPosition.x, moveLimitMin.x, moveLimitMax.x);
            clampedPosition.y = Mathf.Clamp(clampedPosition.y, moveLimitMin.y, moveLimitMax.y);
            transform.position = clampedPosition;
        }

    }

    private bool IsPointerOverUI()
    {
        // With no EventSystem in the scene, the pointer never counts as over UI.
        if (UnityEngine.EventSystems.EventSystem.current == null)
        {
            return false;
        }

        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }

        UnityEngine.EventSystems.PointerEventData pointerEventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        pointerEventData.position = Input.mousePosition;

        System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointerEventData, results);

        // A hit from any registered raycaster counts, not only from UI graphics.
        return results.Count > 0;
    }
}

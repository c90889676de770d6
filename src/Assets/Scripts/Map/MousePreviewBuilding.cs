/*
 * Moves this object to the mouse position on the z = 0 plane every frame using the main camera,
 * and logs a warning on each frame that has no main camera.
 */
using UnityEngine;

public class MousePreviewBuilding : MonoBehaviour
{
    private void Update()
    {
        if (Camera.main != null)
        {
            Vector3 mousePosition = Input.mousePosition;
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(mousePosition);
            worldPosition.z = 0f;
            transform.position = worldPosition;
        }
        else
        {
            Debug.LogWarning("Pas de caméra principale trouvée dans la scène.");
        }
    }
}

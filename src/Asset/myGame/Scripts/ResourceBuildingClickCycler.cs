/*
 * Lets a click on the building's 2D collider rotate its bound consumers through
 * ResourceBuilding.CycleBoundConsumer, but only while the game state is Idle.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ResourceBuildingClickCycler : MonoBehaviour
{
    private ResourceBuilding rb;

    private void Awake()
    {
        rb = GetComponent<ResourceBuilding>();
    }

    private void OnMouseUpAsButton()
    {
         Debug.Log("OnMouseUpAsButton ResourceBuildingClickCycler");
        if (rb != null && GameManager.Instance.gameState == GameState.Idle)
        {
            Debug.Log("CycleBoundConsumer");
            rb.CycleBoundConsumer();
        }
    }
}

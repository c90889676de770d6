/*
 * Exposes the main Canvas through a static Instance, keeping the first copy and destroying later
 * ones.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour
{

    public Canvas MainCanvas;
    

    public static CanvasManager Instance { get; private set; }

    private void Awake() {
        if (Instance == null)  { Instance = this;}
        else Destroy(gameObject);
    }
}

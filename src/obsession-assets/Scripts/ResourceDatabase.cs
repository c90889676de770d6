/*
 * Singleton that holds the list of resource definitions. Awake keeps the first instance and
 * destroys any later duplicate's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceDatabase : MonoBehaviour
{
    public static ResourceDatabase Instance { get; private set; }
    
    public List<ResourceData> resources;
    
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }
}

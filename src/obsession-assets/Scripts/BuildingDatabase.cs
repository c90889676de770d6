/*
 * Singleton that holds the list of building definitions plus a separate house definition. In
 * Awake, a second instance destroys its own GameObject so the first one stays reachable through
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingDatabase : MonoBehaviour
{
    public static BuildingDatabase Instance { get; private set; }
    
    
    public List<BuildingData> buildings;
    public BuildingData house;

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

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds resource-to-building lookups. It reads BuildingDatabase.Instance, which must already be
/// set.
/// </summary>
public class ResourceBuildingDatabase : MonoBehaviour
{
    public static ResourceBuildingDatabase Instance { get; private set; }
    
    // Dictionaire qui partage les batiments pour une resource donnée (qui ont besoin de cette resource)
    public Dictionary<ResourceData, List<BuildingData>> buildingsUsingResource;
    // Dictionaire qui partage les batiments pour une resource donnée (qui génèrent cette resource)
    public Dictionary<ResourceData, List<BuildingData>> buildingsGeneratingResource;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    // Initialisation des Dictionaires
    private void Start()
    {
        // Done in Start so that every Awake, including BuildingDatabase's, has run before
        // buildings is read.
        InitializeResourceDictionaries();
    }

    // Methode qui renplie les Dictionaires
    private void InitializeResourceDictionaries()
    {
        // Reinitialisation des dictionnaires
        buildingsUsingResource = new Dictionary<ResourceData, List<BuildingData>>();
        buildingsGeneratingResource = new Dictionary<ResourceData, List<BuildingData>>();

        foreach (var building in BuildingDatabase.Instance.buildings)
        {
            // Remplissage du dictionnaire "resources qui ont besoin de cette ressource"
            foreach (var resource in building.inputResources)
            {
                // Null resource slots are skipped. A building that lists the same resource twice
                // is added twice to that list.
                if (resource == null)
                    continue;

                if (!buildingsUsingResource.ContainsKey(resource))
                {
                    buildingsUsingResource[resource] = new List<BuildingData>();
                }

                buildingsUsingResource[resource].Add(building);
            }

            // Remplissage du dictionnaire "resources qui produisent cette ressource"
            foreach (var resource in building.outputResources)
            {
                if (resource == null)
                    continue;

                if (!buildingsGeneratingResource.ContainsKey(resource))
                {
                    buildingsGeneratingResource[resource] = new List<BuildingData>();
                }

                buildingsGeneratingResource[resource].Add(building);
            }
        }
        Debug.Log("Dictionaries initialized successfully!");
    }

    // Methode qui permet de recuperer tous les batiments qui revendiquent cette ressource (en input)
    public List<BuildingData> FindBuildingsUsingResource(ResourceData resource)
    {
        // Scans the building list rather than the dictionaries, so it works before Start has run.
        // resource must be non-null for the log line.
        var buildingsThatNeedResource = BuildingDatabase.Instance.buildings
            .Where(building => building.inputResources.Contains(resource))
            .ToList();

        Debug.Log("Buildings using " + resource.resourceName + ":");
        foreach (var building in buildingsThatNeedResource)
        {
            Debug.Log("- " + building.buildingName);
        }

        return buildingsThatNeedResource;
    }
    
    // Methode qui permet de recuperer tous les batiments qui generent cette ressource (en output)
    public List<BuildingData> FindBuildingsGeneratingResource(ResourceData resource)
    {
        // Same direct scan as above, here over outputResources.
        var buildingsThatProduceResource = BuildingDatabase.Instance.buildings
            .Where(building => building.outputResources.Contains(resource))
            .ToList();

        Debug.Log("Buildings generating " + resource.resourceName + ":");
        foreach (var building in buildingsThatProduceResource)
        {
            Debug.Log("- " + building.buildingName);
        }

        return buildingsThatProduceResource;
    }
}

/*
 * Shows a production-chain view: a building or resource in the main node, with up to two linked
 * nodes above and two below. For a building, the nodes above are its inputs and those below its
 * outputs; for a resource, they are the buildings that produce it and those that use it, looked up
 * in ResourceBuildingDatabase. Only the first two entries of each list are shown.
 */
using UnityEngine;

public class SimpleChainViewer : MonoBehaviour
{

    public GameObject MainNode;
    public GameObject ExternalNodeUp1;
    public GameObject ExternalNodeUp2;
    public GameObject ExternalNodeDown1;
    public GameObject ExternalNodeDown2;

    public void Hide()
    {
        MainNode.SetActive(false);
        ExternalNodeUp1.SetActive(false);
        ExternalNodeUp2.SetActive(false);
        ExternalNodeDown1.SetActive(false);
        ExternalNodeDown2.SetActive(false);
    }

    /// <summary>
    /// All four outer nodes are hidden first so entries from an earlier SetUp do not remain; an
    /// object that is neither BuildingData nor ResourceData only activates MainNode without
    /// updating it.
    /// </summary>
    public void SetUp(object nodeData)
    {
        MainNode.SetActive(true);

        ExternalNodeUp1.SetActive(false);
        ExternalNodeUp2.SetActive(false);
        ExternalNodeDown1.SetActive(false);
        ExternalNodeDown2.SetActive(false);

        // Si nodeData est de type BuildingData
        BuildingData bdata = nodeData as BuildingData;
        if (bdata != null)
        {
            // Traiter BuildingData ici 
            MainNode.GetComponent<SimpleChainViewerMainNode>().SetUp(nodeData);

            // Expects both arrays to be non-null; null entries are skipped, so a null first input
            // with a valid second still fills the second upper slot.
            if (bdata.inputResources.Length > 0 && bdata.inputResources[0] != null)
            {
                ExternalNodeUp1.SetActive(true);
                ExternalNodeUp1.GetComponent<SimpleChainViewerNode>().SetUp(bdata.inputResources[0]);
            }
            if (bdata.inputResources.Length > 1 && bdata.inputResources[1] != null)
            {
                ExternalNodeUp2.SetActive(true);
                ExternalNodeUp2.GetComponent<SimpleChainViewerNode>().SetUp(bdata.inputResources[1]);
            }
            if (bdata.outputResources.Length > 0 && bdata.outputResources[0] != null)
            {
                ExternalNodeDown1.SetActive(true);
                ExternalNodeDown1.GetComponent<SimpleChainViewerNode>().SetUp(bdata.outputResources[0]);
            }
            if (bdata.outputResources.Length > 1 && bdata.outputResources[1] != null)
            {
                ExternalNodeDown2.SetActive(true);
                ExternalNodeDown2.GetComponent<SimpleChainViewerNode>().SetUp(bdata.outputResources[1]);
            }
        }

        // Si nodeData est de type ResourceData
        ResourceData rdata = nodeData as ResourceData;
        if (rdata != null)
        {
            MainNode.GetComponent<SimpleChainViewerMainNode>().SetUp(nodeData);

            // Parcourir les bâtiments pouvant générer cette ressource :
            if (ResourceBuildingDatabase.Instance.buildingsGeneratingResource.TryGetValue(rdata, out var producingBuildings))
            {
                // A resource missing from a dictionary leaves that side empty; with three
                // producers only the first two are shown.
                if (producingBuildings.Count > 0)
                {
                    ExternalNodeUp1.SetActive(true);
                    ExternalNodeUp1.GetComponent<SimpleChainViewerNode>().SetUp(producingBuildings[0]);
                }
                if (producingBuildings.Count > 1)
                {
                    ExternalNodeUp2.SetActive(true);
                    ExternalNodeUp2.GetComponent<SimpleChainViewerNode>().SetUp(producingBuildings[1]);
                }
            }

            // Parcourir les bâtiments utilisant cette ressource :
            if (ResourceBuildingDatabase.Instance.buildingsUsingResource.TryGetValue(rdata, out var usingBuildings))
            {
                if (usingBuildings.Count > 0)
                {
                    ExternalNodeDown1.SetActive(true);
                    ExternalNodeDown1.GetComponent<SimpleChainViewerNode>().SetUp(usingBuildings[0]);
                }
                if (usingBuildings.Count > 1)
                {
                    ExternalNodeDown2.SetActive(true);
                    ExternalNodeDown2.GetComponent<SimpleChainViewerNode>().SetUp(usingBuildings[1]);
                }
            }
        }


    }

}

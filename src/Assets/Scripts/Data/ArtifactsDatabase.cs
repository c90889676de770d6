/*
 * Scene singleton that holds the full artifact pool, which ArtifactManager draws from and searches
 * by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtifactsDatabase : MonoBehaviour
{
    public static ArtifactsDatabase Instance {get; private set;}
    public List<ArtifactData> artifacts;

    void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }
}

/*
 * A designer-created asset describing one resource type: its name, icon, raw-material flag, level
 * (at least 1) and gold gain.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewResource", menuName = "Data/ResourceData")]
public class ResourceData : ScriptableObject
{
    public string resourceName;
    public Sprite resourceIcon;
    public bool rawMaterial;
    [SerializeField, Min(1)] private int resourceLevel = 1;
    public int goldGain;

    public int ResourceLevel => resourceLevel;
}

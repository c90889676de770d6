/*
 * Copies a ScriptableObject by writing it to JSON and overwriting a fresh instance, so only
 * JsonUtility-serialized fields carry over.
 */
using UnityEngine;

public static class ScriptableObjectCloner
{
    public static T Clone<T>(T original) where T : ScriptableObject
    {
        string json = JsonUtility.ToJson(original);
        T clone = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(json, clone);
        return clone;
    }
}

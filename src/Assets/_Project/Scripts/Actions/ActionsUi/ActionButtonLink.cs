using System;
using UnityEngine;

/// <summary>
/// Pairs an action id with its button so both can be set together as one Inspector entry.
/// </summary>
[System.Serializable]
public class ActionButtonLink
{
    public ActionId   actionId;
    public ActionButtonUi  button;
}

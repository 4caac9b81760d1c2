using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers over the object hierarchy.
/// </summary>
public class EngineExpand
{
    /// <summary>
    /// The object and every object below it, depth first; inactive ones only when includeInactive.
    /// </summary>
    public static List<GameObject> GetChildren(GameObject go, bool includeInactive)
    {
        List<GameObject> list = new List<GameObject>();
        foreach (Transform t in go.GetComponentsInChildren<Transform>(includeInactive))
        {
            list.Add(t.gameObject);
        }
        return list;
    }
}

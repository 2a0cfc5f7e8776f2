using UnityEngine;

/// <summary>
/// Width of the hierarchy's scroll view, shared by its rows.
/// </summary>
public class HierarchyData : ScriptableObject
{
    public float ScrollWidth;
}

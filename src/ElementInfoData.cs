using Altom.AltUnityDriver;
using UnityEngine;

/// <summary>
/// The component chosen in the selected object's component list.
/// </summary>
public class ElementInfoData : ScriptableObject
{
    public AltUnityComponent SelectedComponent;
}

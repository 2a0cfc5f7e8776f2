using Altom.AltUnityDriver;
using UnityEngine;

/// <summary>
/// The hierarchy search's text and selector.
/// </summary>
public class SearchData : ScriptableObject
{
    public string SearchValue;
    public By Selector;
}

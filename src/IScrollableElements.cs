using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list that ScrollController shows, building rows only for the elements in view.
/// </summary>
public interface IScrollableElements
{
    ElementsChanged ElementsChanged { get; }

    int GetElementHeight();

    GameObject GetElementPrefab(object element);

    IEnumerable<object> GetElements();

    void Setup(object element, GameObject gameObject);

    float GetElementMaxWidth();
}

/*
 * Base class for scrollable tree views. It keeps a flat, ordered list of tree nodes in which
 * children follow their header, and it gives the scroll view only the nodes whose ancestors are
 * all expanded. Awake must run before use, because it creates the change event and takes the font
 * size and a text component from the prefab for measuring text width.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public abstract class BaseTreeViewController : MonoBehaviour, IScrollableElements
{
	public GameObject Prefab;

	public List<BaseTreeElement> TreeElements = new List<BaseTreeElement>();

	protected List<float> CurrentMaxElementLength = new List<float>();

	protected float FontSize;

	private TMP_Text testText;

	public ElementsChanged ElementsChanged { get; private set; }

	public abstract void Setup(object element, GameObject gameObject);
	protected abstract BaseTreeElement CreateTreeElement(object information, BaseTreeElement parent, bool isExpanded);

	public abstract float GetElementMaxWidth();

	protected void Awake()
	{
		ElementsChanged = new ElementsChanged();
		var textField = Prefab.GetComponentInChildren<TMP_Text>();
		FontSize = textField.fontSize;
		testText = textField;
	}

	public int GetElementHeight()
	{
		return (int)Prefab.transform.GetComponent<RectTransform>().sizeDelta.y;
	}

	public virtual GameObject GetElementPrefab(object element)
	{
		return Prefab;
	}

	public IEnumerable<object> GetElements()
	{
		return getVisibleElements();
	}

	public virtual void Clear()
	{
		TreeElements.Clear();
		CurrentMaxElementLength.Clear();
	}

	protected void AddHeaderAndHisChildToList<T>(List<T> list, string headerName)
	{
		var header = CreateTreeElement(headerName, null, true);
		// An empty list adds nothing, not even the header, and the header created above is
		// dropped.
		if (list.Count != 0)
		{
			TreeElements.Add(header);
			foreach (var element in list)
			{
				// Children start collapsed and point at the header, which starts expanded, so they
				// are visible right away.
				TreeElements.Add(CreateTreeElement(element, header, false));
			}
		}
	}

	private IEnumerable<object> getVisibleElements()
	{
		var visibleElements = new List<BaseTreeElement>();

		// The order of TreeElements is kept, so each visible child still follows its header.
		for (int i = 0; i < TreeElements.Count; i++)
		{
			if (TreeElements[i].IsVisible())
			{
				visibleElements.Add(TreeElements[i]);
			}
		}

		return visibleElements;
	}

	public float GetTextSize(string text)
	{
		// Measures with the prefab's own text component, so widths match its font and size; x is
		// the preferred width of the text.
		return testText.GetPreferredValues(text).x;
	}
}

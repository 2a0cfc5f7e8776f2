/*
 * Holds a tree node model and a base UI row controller for it. Each BaseTreeElement links to its
 * parent and carries an expanded flag. The controller flips that flag, rotates the drop-down arrow
 * and raises ElementsChanged so the owning list can redraw. Pointer enter, pointer exit and
 * disable switch the row panel between the highlight and neutral theme colors.
 */
using Altom.AltUnityDriver;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseTreeElement
{
	public BaseTreeElement Parent;
	public string Name;
	public bool IsExpanded;

	public BaseTreeElement(BaseTreeElement parent, string name, bool isExpanded)
	{
		Parent = parent;
		Name = name;
		IsExpanded = isExpanded;
	}

	public bool IsVisible()
	{
		// A root with a null parent is always visible, and any other node is visible only when
		// every ancestor up to the root is expanded.
		return Parent == null || (Parent.IsExpanded && Parent.IsVisible());
	}
}

public abstract class BaseTreeElementController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public ImageThemeColorController PanelColor;
	public Image DropDownImage;

	public BaseTreeElement Element;
	public ElementsChanged ElementsChanged;

	public abstract void DropDownPressed();

	protected void Awake()
	{
		highlightElement(false);
	}

	protected void ToggleElement()
	{
		SetToggleOrientation();
		Element.IsExpanded = !Element.IsExpanded;
		ElementsChanged.Invoke();
	}

	protected void SetToggleOrientation()
	{
		// Rotates the arrow -90 degrees around z when expanded and leaves it unrotated when
		// collapsed.
		DropDownImage.rectTransform.eulerAngles = Element.IsExpanded ? Vector3.forward * (-90) : Vector3.zero;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		highlightElement(true);
	}

	private void highlightElement(bool isSelected)
	{
		PanelColor.ImageColorOption = isSelected ? ImageColorOptions.Highlight : ImageColorOptions.Neutral;
		PanelColor.ThemeChanged();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		highlightElement(false);
	}

	protected void OnDisable()
	{
		highlightElement(false);
	}
}

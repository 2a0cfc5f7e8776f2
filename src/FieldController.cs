/*
 * Shows one field of a selected component as a tree row. Primitive fields show a name and a value,
 * and other fields show a name with a drop-down that loads their members on first expansion.
 * FieldElement holds the field's type, value, index and depth, and builds the member path sent to
 * InspectorController. Setup must receive the shared ElementsChanged event, which toggling raises.
 */
using Altom.AltUnityDriver;
using UnityEngine;
using TMPro;

public class FieldController : BaseTreeElementController
{
	public GameObject PrimitivePrefab;
	public GameObject NonPrimitivePrefab;

	public TMP_InputField PrimitiveName;
	public TMP_InputField PrimitiveValue;

	public TMP_InputField NonPrimitiveName;

	private int offsetBetweenKeyAndValue = 5;

	public void Setup(FieldElement fieldElement, ElementsChanged elementsChanged, float elementHeight, float elementWidth, float valueWidth)
	{
		Element = fieldElement;
		var nameRectTransform = PrimitiveName.transform as RectTransform;
		if (fieldElement.Type == AltUnityType.primitive)
		{
			PrimitivePrefab.SetActive(true);
			NonPrimitivePrefab.SetActive(false);
			PrimitiveName.text = fieldElement.Name;
			PrimitiveValue.text = fieldElement.Value;
		}
		else
		{
			PrimitivePrefab.SetActive(false);
			NonPrimitivePrefab.SetActive(true);
			NonPrimitiveName.text = fieldElement.Name;
			// Sets the arrow from the element's stored expanded state before the row is shown.
			SetToggleOrientation();
			// Non-primitive rows size their own name field instead of the primitive one.
			nameRectTransform = NonPrimitiveName.transform as RectTransform;
		}

		setElementIndentationAndWidth(elementHeight, elementWidth, valueWidth, nameRectTransform);
		ElementsChanged = elementsChanged;
	}

	private void setElementIndentationAndWidth(float elementHeight, float elementWidth, float valueWidth, RectTransform nameRectTransform)
	{
		//set indentation and element width
		var rectTransform = transform as RectTransform;
		// Each generation indents by 15 units, so a generation-3 field starts 45 units in.
		int indentation = ((FieldElement)Element).Generation * 15;
		rectTransform.offsetMin = Vector2.right * indentation;
		rectTransform.offsetMax = new Vector2(0, rectTransform.offsetMax.y);
		// Row width covers the name, the gap and the value: a 100-wide name and a 60-wide value
		// give 165.
		rectTransform.sizeDelta = new Vector2(elementWidth + valueWidth + offsetBetweenKeyAndValue, elementHeight);

		//set text field size
		nameRectTransform.sizeDelta = new Vector2(elementWidth, elementHeight);

		//set begin of value field for
		var valuerTransform = PrimitiveValue.transform as RectTransform;
		// The value field starts after the name plus the 5-unit gap, for example at 105 for a
		// 100-wide name.
		valuerTransform.offsetMin = new Vector2(elementWidth + offsetBetweenKeyAndValue, valuerTransform.offsetMin.y);
		valuerTransform.sizeDelta = new Vector2(valueWidth, elementHeight);
	}

	public override void DropDownPressed()
	{
		// Members are requested only once; ContentLoaded is set right after the request, so later
		// presses only expand or collapse.
		if (!((FieldElement)Element).ContentLoaded)
		{
			InspectorController.Instance.OnGetProperty(InspectorController.Instance.SelectedObject, ElementInfoController.Instance.ElementInfoData.SelectedComponent, ((FieldElement)Element).GetPath(), (FieldElement)Element);
			((FieldElement)Element).ContentLoaded = true;
		}
		ToggleElement();
	}
}

public class FieldElement : BaseTreeElement
{
	public AltUnityType Type;

	public string Value;

	public int Index;

	public int Generation;

	public bool ContentLoaded;

	public FieldElement(AltUnityType type, FieldElement parent, string name, string value, int index, int generation, bool contentLoaded, bool isExpanded) : base(parent, name, isExpanded)
	{
		Type = type;
		Value = value;
		Index = index;
		Generation = generation;
		ContentLoaded = contentLoaded;
	}

	/// <summary>
	/// Hides the base Parent so the path walk gets a FieldElement; a parent of any other type reads
	/// as null.
	/// </summary>
	public new FieldElement Parent
	{
		get => base.Parent as FieldElement;
		set => base.Parent = value;
	}

	public string GetPath()
	{
		// Generation 1 and below return the bare name, and deeper fields append to their parent's
		// path.
		if(Generation > 1)
		{
			// Index -1 marks a named member and any other index marks a collection item: under a
			// parent with path stats, a child named max gives stats.max and index 2 gives
			// stats[2].
			var indexString = Index == -1 ? "." + Name : "[" + Index + "]";
			return Parent.GetPath() + indexString;
		}
		return Name;
	}
}

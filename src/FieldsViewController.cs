/*
 * Shows the fields or the properties of the selected component as a tree, with DisplayFields
 * choosing the mode for each instance. A response from UiEvents rebuilds the list under a class
 * header and an inherited header. When a property's value arrives as JSON, its members are parsed
 * and inserted as children right after the parent, or the parent becomes a primitive leaf that
 * shows the text. Alongside, the view keeps per-generation maxima of key, value and combined text
 * widths, which align the key column and size the scroll width. Enabling an empty view requests
 * its data from InspectorController.
 */
using System;
using System.Collections.Generic;
using Altom.AltUnityDriver;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

public class FieldsViewController : BaseTreeViewController
{

    /// <summary>
    /// When true, the view listens for field responses and requests fields; when false, it does the
    /// same for properties.
    /// </summary>
    public bool DisplayFields;
    public ElementInfoData ElementInfoData;

    /// <summary>
    /// Both lists are indexed by generation, which is tree depth. They grow only through
    /// addNewGenerationInLengthLists, which keeps them the same length as CurrentMaxElementLength.
    /// </summary>
    protected List<float> CurrentMaxKeyLength = new List<float>();
    protected List<float> CurrentMaxValueLength = new List<float>();

    protected new void Awake()
    {
        base.Awake();
        // Only one of the two change events is subscribed. OnComponentPropertyAdded is subscribed
        // in both modes, and getPropertyValue ignores parents that are not in this view.
        if (DisplayFields)
            UiEvents.Instance.OnComponentFieldsChanged.AddListener(onFieldsForComponentChanged);
        else
            UiEvents.Instance.OnComponentPropertiesChanged.AddListener(onPropertiesForComponentChanged);
        UiEvents.Instance.OnComponentPropertyAdded.AddListener(getPropertyValue);
        // The object is hidden after subscribing, and the listeners stay registered while it is
        // hidden.
        gameObject.SetActive(false);
    }

    protected void OnEnable()
    {
        // Data is requested only when the view is empty, so showing it again reuses the existing
        // rows. ElementsChanged still fires so the view redraws.
        if (TreeElements.Count == 0)
        {
            if (DisplayFields)
            {
                InspectorController.Instance.OnGetAllFields(InspectorController.Instance.SelectedObject, ElementInfoData.SelectedComponent);
            }
            else
            {
                InspectorController.Instance.OnGetAllProperties(InspectorController.Instance.SelectedObject, ElementInfoData.SelectedComponent);
            }
        }
        ElementsChanged.Invoke();
    }

    public override void Setup(object element, GameObject gameObject)
    {
        var fieldElement = element as FieldElement;
        // A null Value adds no width to the value column.
        var height = GetElementHeight();
        var keyMaxWidth = GetKeyMaxWidth(fieldElement.Generation);
        var valueWidth = fieldElement.Value != null ? GetTextSize(fieldElement.Value) : 0;
        gameObject.GetComponent<FieldController>().Setup(fieldElement, ElementsChanged, height, keyMaxWidth, valueWidth);
    }

    protected override BaseTreeElement CreateTreeElement(object information, BaseTreeElement parent, bool isExpanded)
    {
        var parentFieldElement = (FieldElement)parent;
        // A root element sits at generation 0, and only the first root creates that slot. A child
        // needs slot Generation+1, which is added when the list is one short.
        if (parentFieldElement == null && CurrentMaxElementLength.Count == 0)
        {
            addNewGenerationInLengthLists();
        }
        if (parentFieldElement != null && CurrentMaxElementLength.Count <= parentFieldElement.Generation + 1)
        {
            addNewGenerationInLengthLists();
        }

        // String information is a header at generation 0 with an empty value. Each header resets
        // the value maximum of generation 0 to 0.
        if (information is string header)
        {
            CurrentMaxElementLength[0] = Mathf.Max(CurrentMaxElementLength[0], GetTextSize(header));
            CurrentMaxKeyLength[0] = Mathf.Max(CurrentMaxKeyLength[0], GetTextSize(header));
            CurrentMaxValueLength[0] = 0;
            return new FieldElement(AltUnityType.header, parentFieldElement, header, "", -1, 0, true, isExpanded);
        }
        else
        {
            var property = (AltUnityProperty)information;
            // A primitive counts its name plus its value. Other types count only the name, because
            // their value is shown later as children.
            var keyValueLength = property.type == AltUnityType.primitive ? GetTextSize(property.name) + GetTextSize(property.value) : GetTextSize(property.name);
            CurrentMaxElementLength[parentFieldElement.Generation + 1] = Mathf.Max(CurrentMaxElementLength[parentFieldElement.Generation + 1], keyValueLength);

            CurrentMaxKeyLength[parentFieldElement.Generation + 1] = Mathf.Max(CurrentMaxKeyLength[parentFieldElement.Generation + 1], GetTextSize(property.name));
            var valuelength = property.type == AltUnityType.primitive ? GetTextSize(property.value) : 0;
            CurrentMaxValueLength[parentFieldElement.Generation + 1] = Mathf.Max(CurrentMaxValueLength[parentFieldElement.Generation + 1], valuelength);
            return new FieldElement(property.type, parentFieldElement, property.name, property.value, -1, parentFieldElement.Generation + 1, false, isExpanded);
        }
    }

    void addNewGenerationInLengthLists()
    {
        CurrentMaxElementLength.Add(0f);
        CurrentMaxKeyLength.Add(0f);
        CurrentMaxValueLength.Add(0f);
    }

    void onPropertiesForComponentChanged(List<AltUnityProperty> classProperties, List<AltUnityProperty> inheritedPropeties, AltUnityComponent altUnityComponent)
    {
        processResponse(classProperties, inheritedPropeties, altUnityComponent, "Properties");
    }

    void onFieldsForComponentChanged(List<AltUnityProperty> classFields, List<AltUnityProperty> inheritedFields, AltUnityComponent altUnityComponent)
    {
        processResponse(classFields, inheritedFields, altUnityComponent, "Fields");
    }

    void processResponse(List<AltUnityProperty> classList, List<AltUnityProperty> inheritedList, AltUnityComponent altUnityComponent, string type)
    {
        // Clearing first makes each response replace the tree. The headers read
        // "ClassFields"/"InheritedFields" or "ClassProperties"/"InheritedProperties".
        Clear();
        AddHeaderAndHisChildToList(classList, "Class" + type);
        AddHeaderAndHisChildToList(inheritedList, "Inherited" + type);
        ElementsChanged.Invoke();
    }

    void getPropertyValue(string propertyValueJson, FieldElement parent)
    {
        // A value for an element not in this view is dropped. This covers the other mode's
        // instance, or a tree cleared since the request.
        if (!TreeElements.Contains(parent))
            return;
        // A null value turns the parent into a leaf that shows "null".
        if (propertyValueJson == null)
        {
            transformToPrimitive(propertyValueJson, parent);
        }
        else if (parent.Type == AltUnityType.array || propertyValueJson.StartsWith("["))
        {
            addPropertyFromArray(propertyValueJson, parent);
        }
        else
        {
            addPropertyFromObject(propertyValueJson, parent);
        }
        // The view is notified after each of the three paths.
        ElementsChanged.Invoke();
    }

    void addPropertyFromObject(string propertyValueJson, FieldElement parent)
    {
        try
        {

            var jsonObject = JObject.Parse(propertyValueJson);

            // An empty object "{}" becomes a leaf that shows "{}" instead of an expandable node
            // with no children.
            if (!jsonObject.HasValues)
            {
                transformToPrimitive(propertyValueJson, parent);
                return;
            }

            var propertiesElements = new List<FieldElement>();

            // Makes sure the children's generation slot exists before the loop indexes it.
            if (parent != null && CurrentMaxElementLength.Count <= parent.Generation + 1)
            {
                addNewGenerationInLengthLists();
            }

            foreach (var item in jsonObject)
            {
                FieldElement property;
                switch (item.Value.Type)
                {
                    // Object and array members become collapsed, non-leaf children with an empty
                    // value. Only primitive members get their text as value and widen the value
                    // column.
                    case JTokenType.Object:
                        property = new FieldElement(AltUnityType.Object, parent, item.Key, "", -1, parent.Generation + 1, false, false);
                        break;

                    case JTokenType.Array:
                        property = new FieldElement(AltUnityType.array, parent, item.Key, "", -1, parent.Generation + 1, false, false);
                        break;

                    default:
                        property = new FieldElement(AltUnityType.primitive, parent, item.Key, item.Value.ToString(), -1, parent.Generation + 1, true, false);
                        CurrentMaxValueLength[parent.Generation + 1] = Mathf.Max(CurrentMaxValueLength[parent.Generation + 1], GetTextSize(item.Value.ToString()));
                        break;
                }
                CurrentMaxKeyLength[parent.Generation + 1] = Mathf.Max(CurrentMaxKeyLength[parent.Generation + 1], GetTextSize(item.Key));
                propertiesElements.Add(property);
            }
            // The children are inserted directly after the parent in the flat list, in the JSON
            // member order, so they appear beneath it.
            var index = TreeElements.IndexOf(parent);

            TreeElements.InsertRange(index + 1, propertiesElements);
        }
        catch (Newtonsoft.Json.JsonReaderException)
        {
            // Text that JObject.Parse rejects is shown as-is on the parent.
            transformToPrimitive(propertyValueJson, parent);
        }
    }

    void transformToPrimitive(string value, FieldElement parent)
    {
        if (value == null)
        {
            value = "null";
        }
        // The parent is changed in place, and only its own generation's value width is updated.
        parent.Type = AltUnityType.primitive;
        parent.Value = value;
        CurrentMaxValueLength[parent.Generation] = Mathf.Max(CurrentMaxValueLength[parent.Generation], GetTextSize(parent.Value));
    }

    void addPropertyFromArray(string propertyValueJson, FieldElement parent)
    {
        try
        {
            // Text made only of brackets and commas, such as "[]" or "[[],[]]", is shown as text
            // and not expanded.
            if (Regex.Match(propertyValueJson, "^[\\[\\],]*$").Success)
            {
                transformToPrimitive(propertyValueJson, parent);
                return;
            }
            var jArray = JArray.Parse(propertyValueJson);
            // An array that parses but has no items, such as "[ ]", also becomes a leaf.
            if (!jArray.HasValues)
            {
                transformToPrimitive(propertyValueJson, parent);
                return;
            }


            int i = 0;
            var propertiesElements = new List<FieldElement>();

            if (parent != null && CurrentMaxElementLength.Count <= parent.Generation + 1)
            {
                addNewGenerationInLengthLists();
            }
            foreach (JToken item in jArray)
            {

                FieldElement property;
                switch (item.Type)
                {
                    case JTokenType.Object:
                        // Array items are named by position, "0", "1", …, and that position is
                        // also passed as the element's index.
                        property = new FieldElement(AltUnityType.Object, parent, i.ToString(), "", i, parent.Generation + 1, false, false);
                        break;

                    case JTokenType.Array:
                        property = new FieldElement(AltUnityType.array, parent, i.ToString(), "", i, parent.Generation + 1, false, false);
                        break;

                    default:
                        JValue value = (JValue)item;
                        property = new FieldElement(AltUnityType.primitive, parent, i.ToString(), value.ToString(), i, parent.Generation + 1, true, false);
                        CurrentMaxValueLength[parent.Generation + 1] = Mathf.Max(CurrentMaxValueLength[parent.Generation + 1], GetTextSize(value.ToString()));
                        break;
                }
                CurrentMaxKeyLength[parent.Generation + 1] = Mathf.Max(CurrentMaxKeyLength[parent.Generation + 1], GetTextSize(i.ToString()));
                propertiesElements.Add(property);

                i++;
            }

            var index = TreeElements.IndexOf(parent);
            // As with objects, the items go directly after the parent, in array order.
            TreeElements.InsertRange(index + 1, propertiesElements);
        }
        catch (Newtonsoft.Json.JsonReaderException)
        {
            transformToPrimitive(propertyValueJson, parent);
        }
    }

    public float GetKeyMaxWidth(int generation)
    {
        // A generation with no slot yet gives 0, for example before any data has arrived.
        if (CurrentMaxKeyLength.Count <= generation)
        {
            return 0;
        }
        // Adds 10 px of padding after the widest key of that generation.
        return CurrentMaxKeyLength[generation] + 10;
    }

    public override void Clear()
    {
        // After the base clear, the two lists added here are emptied too.
        base.Clear();
        CurrentMaxKeyLength.Clear();
        CurrentMaxValueLength.Clear();
    }

    public override float GetElementMaxWidth()
    {
        var max = 0f;
        for (int i = 0; i < CurrentMaxKeyLength.Count; i++)
        {
            // Each generation needs key plus value plus 15 px per depth level. For example,
            // generation 2 with key 80 and value 120 needs 80+120+30 = 230. The widest generation
            // plus 25 is returned.
            max = Mathf.Max(max, CurrentMaxKeyLength[i] + CurrentMaxValueLength[i] + i * 15);
        }
        return max + 25;
    }
}

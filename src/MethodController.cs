/*
 * Binds one row of the methods tree. Setup stores the element, shows its name, shows the arrow
 * only on parentless rows, orients it and keeps the shared ElementsChanged. Pressing the arrow
 * toggles the element.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class MethodController : BaseTreeElementController
{
    public TMP_InputField NameInputField;


    public void Setup(MethodElement methodElement, ElementsChanged elementsChanged)
    {
        Element = methodElement;
        NameInputField.text = methodElement.Name;
        DropDownImage.gameObject.SetActive(methodElement.Parent == null);
        SetToggleOrientation();
        ElementsChanged = elementsChanged;
    }

    public override void DropDownPressed()
    {
        ToggleElement();
    }
}

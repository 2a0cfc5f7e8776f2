/*
 * Shows the methods of the selected component as a tree under class and inherited headers, using a
 * single width slot shared by all rows. Enabling an empty view asks InspectorController for the
 * methods. The response arrives through UiEvents and each signature is reordered so the name comes
 * first. Both lists are then sorted and added under their headers. Every row gets the same width:
 * the widest text plus 50.
 */
using System;
using System.Collections.Generic;
using Altom.AltUnityDriver;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using System.Text;

public class MethodsViewController : BaseTreeViewController
{


    public ElementInfoData ElementInfoData;

    protected new void Awake()
    {
        base.Awake();
        UiEvents.Instance.OnComponentMethodsChanged.AddListener(onComponentMethodsChanged);
    }

    protected void OnEnable()
    {
        // The request is made only when the tree is empty, so showing the panel again keeps the
        // current list.
        if (TreeElements.Count == 0) {
            InspectorController.Instance.OnGetAllMethods(InspectorController.Instance.SelectedObject, ElementInfoData.SelectedComponent);
        }

        ElementsChanged.Invoke();
    }


    public override void Setup(object element, GameObject gameObject)
    {
        var methodElement = element as MethodElement;
        (gameObject.transform as RectTransform).sizeDelta = new Vector2(CurrentMaxElementLength[0], GetElementHeight());
        gameObject.GetComponent<MethodController>().Setup(methodElement, ElementsChanged);
    }

    public override float GetElementMaxWidth()
    {
        if (CurrentMaxElementLength.Count == 0){
            return 0;
        }
        return CurrentMaxElementLength[0];
    }

    protected override BaseTreeElement CreateTreeElement(object information, BaseTreeElement parent, bool isExpanded)
    {
            string method = (string)information;
            // Headers and methods both come through here, and each can only widen the shared
            // width. For example, text of width 200 sets at least 250.
            CurrentMaxElementLength[0] = Mathf.Max(CurrentMaxElementLength[0], GetTextSize(method) + 50);
            return new MethodElement((MethodElement)parent, method, isExpanded);

    }

    void onComponentMethodsChanged(List<string> classMethodsReceived, List<string> inheritedMethodsReceived)
    {
        Debug.Log("GetMethods response received! Response has " + (classMethodsReceived.Count + inheritedMethodsReceived.Count) + " methods");
        Clear();
        // Slot 0 is created before any CreateTreeElement call indexes it.
        if (CurrentMaxElementLength.Count == 0) { 
        CurrentMaxElementLength.Add(0);
        }
        // The list is sorted in place, so the return value is not needed.
        sortListOfMethods(classMethodsReceived);
        AddHeaderAndHisChildToList<string>(classMethodsReceived, "ClassMethod");
        sortListOfMethods(inheritedMethodsReceived);
        AddHeaderAndHisChildToList<string>(inheritedMethodsReceived, "InheritedMethods");
        ElementsChanged.Invoke();
    }

    List<string> sortListOfMethods(List<string> listOfMethods)
    {
        for (int i = 0; i < listOfMethods.Count; i++)
        {
            // The first space-separated word moves to the end, so "Void Start()" becomes "Start()
            // Void" and Sort orders by name. Text with no space is left as it is.
            var splitted = listOfMethods[i].Split(' ');
            var newParsed = new StringBuilder();
            for (int j = 1; j < splitted.Length; j++)
            {
                newParsed.Append(splitted[j]).Append(" ");
            }
            newParsed.Append(splitted[0]);

            listOfMethods[i] = newParsed.ToString();
        }

        listOfMethods.Sort();
        return listOfMethods;
    }
}

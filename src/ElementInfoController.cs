/*
 * Drives the panel that shows the selected object's details and its component list, reacting to
 * UiEvents for selection, component lists, path, id and lost connections. Selecting an object
 * clears the view and asks InspectorController for that object's components. The reply fills rows
 * taken from a pool of hidden rows, or creates new rows from the prefab. Choosing a row records
 * that component and opens the methods, fields and properties panel for it. Awake sets the static
 * Instance that other controllers call.
 */
using System.Collections.Generic;
using Altom.AltUnityDriver;
using UnityEngine;

public class ElementInfoController : MonoBehaviour
{
	public ObjectInformationView ObjectInformationView;

	public MethodsFieldsPropertiesController MethodsFieldsPropertiesController;

	public GameObject ComponentPrefab;

	public GameObject ComponentContent;

	public GameObject ComponentArea;

	/// <summary>
	/// Hidden component rows kept for reuse; this class deactivates rows rather than destroying
	/// them.
	/// </summary>
	private Queue<GameObject> poolComponentElements = new Queue<GameObject>();

	public ElementInfoData ElementInfoData;

	public static ElementInfoController Instance;

	protected void Awake()
	{
		Instance = this;
		UiEvents.Instance.OnSelectedElementChanged.AddListener(onSelectedElementChanged);
		UiEvents.Instance.OnObjectComponentsChanged.AddListener(onComponentsChanged);
		UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
		UiEvents.Instance.OnObjectPathChanged.AddListener(onPathChanged);
		UiEvents.Instance.OnObjectAltIdChanged.AddListener(onAltIdChanged);
	}

	private void onSelectedElementChanged(AltUnityObject altUnityObject, bool fromScreenshot)
	{
		ObjectInformationView.SetObjectInformation(altUnityObject);
		MethodsFieldsPropertiesController.Clear();
		DeleteAllComponentChildren();
		// A null selection only clears the view, and no component request is sent.
		if(altUnityObject != null)
		{
			InspectorController.Instance.OnGetAllComponents(altUnityObject);
		}
	}

	private void onPathChanged(string path)
	{
		ObjectInformationView.SetPath(path);
	}

	private void onAltIdChanged(string altID)
	{
		ObjectInformationView.SetAltId(altID);
	}

	private void onComponentsChanged(List<AltUnityComponent> altUnityComponents)
	{
		// Rows still shown are returned to the pool first, so a new reply replaces the old list
		// instead of adding to it.
		DeleteAllComponentChildren();
		Debug.Log("GetAllComponents response received! Received " + altUnityComponents.Count + " components.");
		ComponentArea.SetActive(true);
		foreach (var component in altUnityComponents)
		{
			GameObject componentGO;
			if (poolComponentElements.Count > 0)
			{
				componentGO = poolComponentElements.Dequeue();
				componentGO.SetActive(true);
			}
			else
			{
				componentGO = Instantiate(ComponentPrefab, ComponentContent.transform);
			}
			// Reused rows keep their old sibling position, so moving each one to the end puts the
			// rows in the same order as the reply.
			componentGO.transform.SetAsLastSibling();
			var componentController = componentGO.GetComponent<ComponentController>();
			componentController.Name.text = component.componentName;
			componentController.AssemblyNameValue.text = component.assemblyName;
		}
		// Resets the selection to an empty component until a row is picked.
		ElementInfoData.SelectedComponent = new AltUnityComponent();
	}

	private void onConnectionLost(ConnectionLostReason reason)
	{
		AltUnityObject altUnityObject = null;
		ObjectInformationView.SetObjectInformation(altUnityObject);
		MethodsFieldsPropertiesController.Clear();
		DeleteAllComponentChildren();
	}

	public void DeleteAllComponentChildren()
	{
		// Starts at index 1, so the first child of ComponentContent is never pooled or hidden.
		for (int i = 1; i < ComponentContent.transform.childCount; i++)
		{
			var componentObject = ComponentContent.transform.GetChild(i).gameObject;
			// Only active rows are queued, so a row already in the pool is not queued twice.
			if (componentObject.activeSelf)
			{
				poolComponentElements.Enqueue(componentObject);
				componentObject.SetActive(false);
			}
		}
		ComponentArea.SetActive(false);
		Debug.Log("Finished deleting all components");
	}

	public void OnSelectComponent(string componentName, string assemblyName)
	{
		ElementInfoData.SelectedComponent = new AltUnityComponent(componentName, assemblyName);
		InspectorController.Instance.OnSelectComponent(componentName, assemblyName);
		MethodsFieldsPropertiesController.gameObject.SetActive(true);
		// Brings the panel in front of its siblings before the last panel is reopened and the
		// component is set.
		MethodsFieldsPropertiesController.transform.SetAsLastSibling();
		MethodsFieldsPropertiesController.OpenLastPanel();
		MethodsFieldsPropertiesController.SetComponentAndAssembly(componentName, assemblyName);
	}
}

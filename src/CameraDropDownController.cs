/*
 * Keeps the camera drop-down in step with the camera list reported through UiEvents. Each new list
 * replaces the options, selects the first entry and stores its name as the selected camera on the
 * driver controller. With no cameras it shows a grey, disabled placeholder. A manual choice
 * updates the selected camera and notifies InspectorController.
 */
using Altom.AltUnityDriver;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CameraDropDownController : MonoBehaviour
{
	public TMP_Dropdown CameraDropDown;
	public TextMeshProUGUI DropDownLabel;
	public Image ArrowDown;
	private TextThemeController textThemeController;
	private ImageThemeColorController imageThemeColorController;
	protected void Start()
	{
		UiEvents.Instance.OnAllCamerasChanged.AddListener(setCameras);
		// Label and arrow are found by child order, so the first child must hold the text and the
		// second child the arrow image.
		DropDownLabel = gameObject.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
		ArrowDown = gameObject.transform.GetChild(1).GetComponent<Image>();
		textThemeController = DropDownLabel.GetComponent<TextThemeController>();
		imageThemeColorController = ArrowDown.GetComponent<ImageThemeColorController>();
		UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
	}

	public void ChangeCamera(int value)
	{
		InspectorController.Instance.AltUnityDriverController.SelectedCamera = CameraDropDown.options[value].text;
		InspectorController.Instance.OnCameraChanged();
	}

	private void setCameras(List<AltUnityObject> cameras)
	{
		CameraDropDown.options.Clear();
		var options = new List<string>();
		foreach (var camera in cameras)
		{
			options.Add(camera.name);
		}
		// The placeholder guarantees options[0] exists for the selection below; with no cameras
		// there is no selected camera.
		if (cameras.Count == 0)
		{
			options.Add("No Camera Available");
			DropDownLabel.color = Color.grey;
			ArrowDown.color = Color.grey;
			CameraDropDown.enabled = false;
		}
		else
		{
			// Reapplying the theme restores the colors that an earlier empty list may have set to
			// grey.
			textThemeController.ThemeChanged();
			imageThemeColorController.ThemeChanged();
			CameraDropDown.enabled = true;
		}
		CameraDropDown.AddOptions(options);
		CameraDropDown.value = 0;
		// The stored name is the first camera's name, because options lists the cameras in order
		// before any placeholder is added.
		InspectorController.Instance.AltUnityDriverController.SelectedCamera = cameras.Count == 0 ? null : options[0];
	}

	private void onConnectionLost(ConnectionLostReason reason)
	{
		// Options are kept when the inspector itself is destroyed, and any other kind of lost
		// connection clears them.
		if (reason != ConnectionLostReason.InspectorDestroyed)
		{
			CameraDropDown.ClearOptions();
		}
	}
}

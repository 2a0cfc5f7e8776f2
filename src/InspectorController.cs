/*
 * Bridges the inspector UI and AltUnityDriverController. The On... request methods forward user
 * actions (input, scene loads, searches, screenshots) to the driver controller, and the
 * On...Response methods take results back and rebroadcast them through UiEvents.Instance. Shared
 * state is SelectedObject, the focus flag, LiveScreenShoting and the settings assets; ImageQuality
 * shapes every screenshot request, and the highlight settings shape those that highlight an
 * object. Awake must run first, because it sets the static Instance that IsConnected and refresh
 * read. With live screenshotting on, each screenshot response requests the next one.
 */
using System;
using System.Collections.Generic;
using Altom.AltUnityDriver;
using Altom.AltUnityInspector.General.Ride;
using Altom.AltUnityInspector.MethodCaller;
using UnityEngine;

public class InspectorController : MonoBehaviour
{
    /// <summary>
    /// Set by the find and coordinate-selection responses; cleared on disconnect, and when a new
    /// element list no longer contains its id.
    /// </summary>
    public AltUnityObject SelectedObject;
    /// <summary>
    /// Updated by OnApplicationFocus; while false, the live screenshot loop stops unless
    /// SettingsData.BackgroundLiveUpdate is set.
    /// </summary>
    public bool IsFocused = true;
    public AltUnityDriverController AltUnityDriverController;
    public ScreenshotData ScreenshotData;
    public SettingsData SettingsData;
    /// <summary>
    /// Assigned in Awake; if several instances exist, the one awakened last wins.
    /// </summary>
    public static InspectorController Instance;
    public ThemeData ThemeData;


    /// <summary>
    /// Reads through Instance, so it throws NullReferenceException if no InspectorController has
    /// run Awake.
    /// </summary>
    public static bool IsConnected {
        get { return Instance.AltUnityDriverController.IsConnected;}
    }
    /// <summary>
    /// When true, screenshot responses chain further requests and refresh skips its own screenshot;
    /// with ZoomInWhenLiveUpdate off, requests also use ScreenshotData.Size.
    /// </summary>
    public bool LiveScreenShoting;

    /// <summary>
    /// Settings are initialized before the theme is applied, because the theme colours are read
    /// from SettingsData.UITheme.
    /// </summary>
    protected void Awake()
    {
        Instance = this;
        SettingsData.InitSettingsData();
        ThemeData.SetThemeColors(SettingsData.UITheme);
    }

    protected void OnApplicationFocus(bool focusStatus)
    {
        IsFocused = focusStatus;
    }


    /// <summary>
    /// Resets the game's time scale to 1 before Stop runs; swapping the two calls would send the
    /// reset after the driver controller has been stopped.
    /// </summary>
    protected void OnDestroy()
    {
        OnSetTimeScale(1);
        OnDisconnect(ConnectionLostReason.InspectorDestroyed);
    }

    /// <summary>
    /// The final false selects fields; OnGetAllProperties passes true through the same driver call
    /// to get properties.
    /// </summary>
    public void OnGetAllFields(AltUnityObject altUnityObject, AltUnityComponent altUnityComponent)
    {
        AltUnityDriverController.GetAllPropertiesOrFields(altUnityObject, altUnityComponent, false);
    }

    public void OnGetAllProperties(AltUnityObject altUnityObject, AltUnityComponent altUnityComponent)
    {
        AltUnityDriverController.GetAllPropertiesOrFields(altUnityObject, altUnityComponent, true);
    }

    public void OnGetAllMethods(AltUnityObject altUnityObject, AltUnityComponent altUnityComponent)
    {
        AltUnityDriverController.GetAllMethods(altUnityObject, altUnityComponent);
    }

    /// <summary>
    /// Camera size stays (0, 0) unless live updating is on with ZoomInWhenLiveUpdate off. For
    /// example, live on, zoom off and a ScreenshotData.Size of 1280x720 send (1280, 720).
    /// </summary>
    public void OnSelectInScreenshot(AltUnityVector2 coordinates)
    {
        AltUnityVector2 cameraSize = new AltUnityVector2(0, 0);
        if (LiveScreenShoting && !SettingsData.ZoomInWhenLiveUpdate)
        {
            cameraSize = ScreenshotData.Size;
        }
        AltUnityDriverController.GetScreenshotCoordinatesHighlight(coordinates, SettingsData.HighlightColor,
            SettingsData.HighlightWidth, cameraSize, SettingsData.ImageQuality);
    }

    /// <summary>
    /// Refresh follows the swipe, so the elements, loaded scenes, cameras and, outside live mode,
    /// the screenshot are requested again.
    /// </summary>
    public void OnSwipe(AltUnityVector2 coordinateActionStarted, AltUnityVector2 coordinateActionEnded, float duration)
    {
        AltUnityDriverController.Swipe(coordinateActionStarted, coordinateActionEnded, duration);
        refresh();
    }
    
    public void OnPress(AltUnityKeyCode keyCode, float duration)
    {
        AltUnityDriverController.PressKey(keyCode, duration);
        refresh();
    }

    /// <summary>
    /// Unlike swipe and key press, mouse movement triggers no refresh.
    /// </summary>
    public void OnMoveMouse(AltUnityVector2 position, float duration)
    {
        AltUnityDriverController.MoveMouse(position, duration);
    }

    public void OnLoadScene(string sceneName, Boolean loadSingle)
    {
        AltUnityDriverController.LoadScene(sceneName, loadSingle);
    }

    public void OnUnloadScene(string sceneName)
    {
        AltUnityDriverController.UnloadScene(sceneName);
    }

    /// <summary>
    /// Only hides the help overlay when a HelpPanelController exists; FindObjectOfType returns null
    /// when none is active.
    /// </summary>
    public void OnSelectComponent(String componentName, String assemblyName)
    {
         var tutorialHelper = GameObject.FindObjectOfType<HelpPanelController>();

         if (tutorialHelper != null)
         {
             tutorialHelper.GetComponent<OverlayHelpController>().HidePanel();
         }
    }

    /// <summary>
    /// Sends two requests for the same id: one to fetch the element, and one for a screenshot
    /// highlighting it that uses the same camera-size rule as getScreenshot.
    /// </summary>
    public void OnSelectInHierarchy(int id)
    {
        AltUnityDriverController.FindElement(id);
        var cameraSize = new AltUnityVector2(0, 0);
        if (LiveScreenShoting && !SettingsData.ZoomInWhenLiveUpdate)
        {
            cameraSize = ScreenshotData.Size;
        }
        AltUnityDriverController.GetScreenshotIdHighlight(id, SettingsData.HighlightColor,
            SettingsData.HighlightWidth, cameraSize, SettingsData.ImageQuality);
    }
    
    /// <summary>
    /// Requests the selected element again by id after a camera change; does nothing when there is
    /// no selection.
    /// </summary>
    public void OnCameraChanged()
    {
        if (SelectedObject != null) {
            AltUnityDriverController.FindElement(SelectedObject.id);
        }
    }

    /// <summary>
    /// Sends the same highlighted screenshot request as OnSelectInHierarchy, without fetching the
    /// element itself.
    /// </summary>
    public void OnGetScreenshot(int id)
    {
        AltUnityVector2 cameraSize = new AltUnityVector2(0, 0);
        if (LiveScreenShoting && !SettingsData.ZoomInWhenLiveUpdate)
        {
            cameraSize = ScreenshotData.Size;
        }
        AltUnityDriverController.GetScreenshotIdHighlight(id, SettingsData.HighlightColor,
            SettingsData.HighlightWidth, cameraSize, SettingsData.ImageQuality);
    }

    public void OnGetScreenshot()
    {
        getScreenshot();
    }

    public void OnGetAllComponents(AltUnityObject altUnityObject)
    {
        AltUnityDriverController.GetAllComponentsForObject(altUnityObject);
    }

    public void OnGetAltID(AltUnityObject altUnityObject)
    {
        AltUnityDriverController.GetAltIdForObject(altUnityObject);
    }

    /// <summary>
    /// The UI is told of the connection first, then the server version and scene list are
    /// requested, and refresh fetches elements, screenshot, loaded scenes and cameras.
    /// </summary>
    public void OnConnect()
    {
        UiEvents.Instance.OnConnect.Invoke();
        AltUnityDriverController.GetServerVersion();
        AltUnityDriverController.GetAllScenes();
        refresh();
    }

    /// <summary>
    /// The selection is cleared before the driver controller stops, and listeners get the reason
    /// last; OnDestroy calls this with InspectorDestroyed.
    /// </summary>
    public void OnDisconnect(ConnectionLostReason reason)
    {
        Debug.Log("Disconnecting... Reason: " + reason);
        SelectedObject = null;
        AltUnityDriverController.Stop(reason);
        UiEvents.Instance.OnConnectionLost.Invoke(reason);
    }


    public void OnSetTimeScale(float timeScale)
    {
        AltUnityDriverController.SetTimeScale(timeScale);
    }

    public void OnGetServerVersion()
    {
        AltUnityDriverController.GetServerVersion();
    }

    public void OnGetProperty(AltUnityObject altUnityObject, AltUnityComponent altUnityComponent, string property, FieldElement parent)
    {
        AltUnityDriverController.GetPropertyValue(property, altUnityObject, altUnityComponent, parent);
    }

    public void OnSearchChanged(By selector, string value)
    {
        AltUnityDriverController.GetMatchingElements(selector, value);
    }

    /// <summary>
    /// Maps by enum member name, so KeyCode.Space becomes the AltUnityKeyCode named Space;
    /// Enum.Parse throws ArgumentException for a name that AltUnityKeyCode lacks.
    /// </summary>
    public void OnKeyDown(KeyCode vKey)
    {
        AltUnityKeyCode customKeyCode = (AltUnityKeyCode)Enum.Parse(typeof(AltUnityKeyCode), vKey.ToString());
        AltUnityDriverController.KeyDown(customKeyCode);
    }

    /// <summary>
    /// Uses the same name-based mapping and has the same Enum.Parse failure case as OnKeyDown.
    /// </summary>
    public void OnKeyUp(KeyCode vKey)
    {
        AltUnityKeyCode customKeyCode = (AltUnityKeyCode)Enum.Parse(typeof(AltUnityKeyCode), vKey.ToString());
        AltUnityDriverController.KeyUp(customKeyCode);
    }

    public void OnBeginTouch(AltUnityVector2 position)
    {
        AltUnityDriverController.BeginTouch(position);
    }

    public void OnMoveTouch(AltUnityVector2 position)
    {
        AltUnityDriverController.MoveTouch(position);
    }

    public void OnEndTouch()
    {
        AltUnityDriverController.EndTouch();
    }
    
    /// <summary>
    /// The selection is stored and announced before the screenshot event, so screenshot listeners
    /// already see the new SelectedObject.
    /// </summary>
    public void OnGetScreenshotFromCoordinatesResponse(AltUnityTextureInformation textureInfo, AltUnityObject altUnityObject)
    {
        SelectedObject = altUnityObject;
        UiEvents.Instance.OnSelectedElementChanged.Invoke(altUnityObject, true);
        UiEvents.Instance.OnScreenshotChanged.Invoke(textureInfo);
    }

    /// <summary>
    /// Drives the live loop: after showing this screenshot, it requests another while connected and
    /// live, provided the window is focused or BackgroundLiveUpdate is on. For example, when
    /// unfocused with BackgroundLiveUpdate off, the chain stops here and this method does not
    /// restart it.
    /// </summary>
    public void OnGetScreenshotResponse(AltUnityTextureInformation textureInfo)
    {
        UiEvents.Instance.OnScreenshotChanged.Invoke(textureInfo);
        if (IsConnected && LiveScreenShoting)
        {
            if (IsFocused||this.SettingsData.BackgroundLiveUpdate)
            {
                getScreenshot();
            }
        }
    }

    public void OnFindElementResponse(AltUnityObject altUnityObject)
    {
        SelectedObject = altUnityObject;
        UiEvents.Instance.OnSelectedElementChanged.Invoke(altUnityObject, true);
    }

    public void OnGetMatchingElementsResponse(List<AltUnityObject> matches)
    {
        UiEvents.Instance.OnMatchingElementsResponse.Invoke(matches);
    }

    public void OnGetMatchingElementsError(Exception ex)
    {
        UiEvents.Instance.OnGetMatchingElementsError.Invoke(ex);
    }

    public void OnElementExpandToggled(int elementId)
    {
        UiEvents.Instance.OnElementExpandToggled.Invoke(elementId);
    }

    public void OnGetAllCamerasResponse(List<AltUnityObject> cameras)
    {
        UiEvents.Instance.OnAllCamerasChanged.Invoke(cameras);
    }


    /// <summary>
    /// Scene load and unload responses both refresh, so the element list and loaded scenes reflect
    /// the change.
    /// </summary>
    public void OnLoadSceneResponse()
    {
        refresh();
    }

    public void OnUnloadSceneResponse()
    {
        refresh();
    }

    public void OnGetAllComponentsForObjectResponse(List<AltUnityComponent> altUnityComponents)
    {
        UiEvents.Instance.OnObjectComponentsChanged.Invoke(altUnityComponents);
    }

    public void OnGetAltIDResponse(string altID)
    {
        UiEvents.Instance.OnObjectAltIdChanged.Invoke(altID);
    }

    public void OnGetPropertyResponse(string propertyValue, FieldElement parent)
    {
        UiEvents.Instance.OnComponentPropertyAdded.Invoke(propertyValue, parent);
    }

    public void OnGetAllMethodsResponse(List<string> classAltUnityMethods, List<string> inheritedAltUnityMethods)
    {
        UiEvents.Instance.OnComponentMethodsChanged.Invoke(classAltUnityMethods, inheritedAltUnityMethods);
    }


    public void OnGetAllFieldsResponse(List<AltUnityProperty> classAltUnityFields,
        List<AltUnityProperty> inheritedAltUnityFields, AltUnityComponent altUnityComponent)
    {
        UiEvents.Instance.OnComponentFieldsChanged.Invoke(classAltUnityFields, inheritedAltUnityFields, altUnityComponent);
    }

    public void OnGetAllPropertiesResponse(List<AltUnityProperty> classAltUnityProperties,
        List<AltUnityProperty> inheritedAltUnityProperties, AltUnityComponent altUnityComponent)
    {
        UiEvents.Instance.OnComponentPropertiesChanged.Invoke(classAltUnityProperties, inheritedAltUnityProperties, altUnityComponent);
    }

    public void OnGetAllScenesResponse(List<string> scenes)
    {
        UiEvents.Instance.OnAllScenesChanged.Invoke(scenes);
    }

    public void OnRefresh()
    {
        refresh();
    }

    public void OnGetServerVersionResponse(string serverVersion)
    {
       
        UiEvents.Instance.OnServerVersionReceived.Invoke(serverVersion);
    }

    public void OnGetPropertyInfoResponse(string propertyValue)
    {
        UiEvents.Instance.OnPropertyValueReceived.Invoke(propertyValue);
    }

    public void OnGetAllLoadedScenes(List<string> allLoadedScenes)
    {
        UiEvents.Instance.OnGetAllLoadedScene.Invoke(allLoadedScenes);
    }

    /// <summary>
    /// The UI gets the new list first, and then a selection whose id is missing is dropped. For
    /// example, if the selected id 42 is absent, SelectedObject becomes null and FindElement is not
    /// called; an id that is present is fetched again.
    /// </summary>
    public void OnGetAllElementsResponse(List<AltUnityObjectLight> allElements)
    {
        UiEvents.Instance.OnAllElementsChanged.Invoke(allElements);
        if (SelectedObject != null && !allElements.Exists(element => element.id == SelectedObject.id))
        {
            SelectedObject = null;
        }
        if (SelectedObject != null)
        {
            AltUnityDriverController.FindElement(SelectedObject.id);
        }
    }

    /// <summary>
    /// Camera size is (0, 0) by default, and ScreenshotData.Size only while live without
    /// ZoomInWhenLiveUpdate.
    /// </summary>
    private void getScreenshot()
    {
        var cameraSize = new AltUnityVector2(0, 0);
        if (LiveScreenShoting && !SettingsData.ZoomInWhenLiveUpdate)
        {
            cameraSize = ScreenshotData.Size;
        }
        AltUnityDriverController.GetScreenshot(cameraSize, SettingsData.ImageQuality);
    }

    /// <summary>
    /// Skips the screenshot in live mode, because the loop in OnGetScreenshotResponse already keeps
    /// requesting them; the other three requests are always sent.
    /// </summary>
    private void refresh()
    {

        AltUnityDriverController.GetAllElements();
        if (!Instance.LiveScreenShoting)
        {
            getScreenshot();
        }
        AltUnityDriverController.GetLoadedScenes();

        AltUnityDriverController.GetAllCameras();
    }
}

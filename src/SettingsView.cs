/*
 * Wires the settings panel's controls to SettingsData. Start finds each control by its scene path,
 * loads the stored value into it and attaches a handler that writes user changes back, then hides
 * the panel. Dropdowns store an index, which the option arrays map to and from the stored value.
 * Some handlers also refresh the inspector, re-request a screenshot or raise UiEvents so other
 * views react.
 */
using System;
using Altom.AltUnityDriver;
using AdvancedColorPicker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : MonoBehaviour
{
    /// <summary>
    /// Dropdown entries map by position to these arrays, so each array's order must match the
    /// option order in its dropdown. For example, index 0 of the frame-rate dropdown is 15 and
    /// index 4 is -1.
    /// </summary>
    private readonly int[] MAXFRAMERATEOPTIONS = { 15, 30, 60, 120, -1 };
    private readonly UITheme[] THEMEOPTIONS = { UITheme.Dark, UITheme.Light };
    private readonly int[] IMAGEQUALITYOPTIONS = { 100, 75, 50, 25 };

    private Slider highlightWidthSlider;
    private TMP_InputField highlightWidthInputField;

    private Toggle zoomInWhenLiveUpdateToggle;

    private ColorPicker colorPicker;
    private Toggle colorPanelToggle;

    private TMP_Dropdown maxFrameRateDropDown;

    private Toggle backgroundLiveUpdateToggle;

    private Toggle showDisabledObjectsToggle;

    private Toggle colapseHierarchyAtRefreshToggle;

    private TMP_Dropdown uIThemeDropdown;
    private TMP_Dropdown imageQualityDropDown;

    public SettingsData SettingsData;

    public ThemeData ThemeData;


    public CanvasPanelController SettingsPanelCanvas;
    // Start is called before the first frame update
    protected void Start()
    {
        initUITheme();
        initColorPicker();
        initHighlightWidth();
        initMaxFrameRate();
        initBackgroundLiveUpdate();
        initShowDisabledObjects();
        initColapseHierarchyAtRefresh();
        initImageQuality();
        initZoomInWhenLiveUpdate();
        initBackButton();

        // The panel is hidden only after every init method has looked up its controls by path.
        SettingsPanelCanvas = GetComponentInChildren<CanvasPanelController>();
        SettingsPanelCanvas.Hide();
    }

    private void initBackButton()
    {
        GameObject.Find("SettingsPanel/Header/BackButton").GetComponent<Button>().onClick.AddListener(OnBackButtonPressed);
    }

    private void initImageQuality()
    {
        imageQualityDropDown = GameObject.Find("ImageQualityHolder/Dropdown").GetComponent<TMP_Dropdown>();
        // Array.IndexOf turns the stored value into a dropdown index, so quality 50 selects index
        // 2; a value not in the array gives -1. The listener is added after the value is set, so
        // loading does not call OnImageQualityChanged.
        imageQualityDropDown.value = Array.IndexOf(IMAGEQUALITYOPTIONS, SettingsData.ImageQuality);
        imageQualityDropDown.onValueChanged.AddListener(OnImageQualityChanged);
    }

    private void initUITheme()
    {
        uIThemeDropdown = GameObject.Find("ThemeSettings/Dropdown").GetComponent<TMP_Dropdown>();
        uIThemeDropdown.value = Array.IndexOf(THEMEOPTIONS, SettingsData.UITheme);
        uIThemeDropdown.onValueChanged.AddListener(OnThemeChanged);
    }

    private void initColapseHierarchyAtRefresh()
    {
        colapseHierarchyAtRefreshToggle = GameObject.Find("CollapseHierarchyAtRefreshSettings/Toggle").GetComponent<Toggle>();
        colapseHierarchyAtRefreshToggle.isOn = SettingsData.ColapseHierarchyAtRefresh;
        colapseHierarchyAtRefreshToggle.onValueChanged.AddListener(OnCollapseHierarchyAtRefreshChanged);
    }

    private void initShowDisabledObjects()
    {
        showDisabledObjectsToggle = GameObject.Find("ShowDisabledObjectsAtSettings/Toggle").GetComponent<Toggle>();
        showDisabledObjectsToggle.isOn = SettingsData.ShowDisabledObjects;
        showDisabledObjectsToggle.onValueChanged.AddListener(OnShowDisabledObjectsChanged);
    }

    private void initBackgroundLiveUpdate()
    {
        backgroundLiveUpdateToggle = GameObject.Find("RunLiveUpdateInBackgroundSettings/Toggle").GetComponent<Toggle>();
        backgroundLiveUpdateToggle.isOn = SettingsData.BackgroundLiveUpdate;
        backgroundLiveUpdateToggle.onValueChanged.AddListener(OnBackgroundLiveUpdateChanged);
    }

    private void initMaxFrameRate()
    {
        maxFrameRateDropDown = GameObject.Find("MaxFramerateSettings/Dropdown").GetComponent<TMP_Dropdown>();
        maxFrameRateDropDown.value = Array.IndexOf(MAXFRAMERATEOPTIONS, SettingsData.MaxFrameRate);
        maxFrameRateDropDown.onValueChanged.AddListener(OnMaxFrameRateChanged);
    }

    private void initHighlightWidth()
    {
        highlightWidthSlider = GameObject.Find("HighlightWidthSettings/Slider").GetComponent<Slider>();
        highlightWidthInputField = GameObject.Find("HighlightWidthSettings/InputField (TMP)").GetComponent<TMP_InputField>();
        // The slider and the text field are both seeded from the stored width before the listener
        // is attached.
        highlightWidthSlider.value = SettingsData.HighlightWidth;
        highlightWidthInputField.text = SettingsData.HighlightWidth.ToString();

        highlightWidthSlider.onValueChanged.AddListener(OnHighlightWidthValueChanged);
        // This is invoked once by hand so the input field gets the "0.##" formatting and
        // SettingsData is written through the same path as user edits.
        highlightWidthSlider.onValueChanged.Invoke(SettingsData.HighlightWidth);

    }

    private void initColorPicker()
    {
        colorPicker = GameObject.Find("HighlightColorSettings/ColorPicker").GetComponent<ColorPicker>();
        colorPanelToggle = GameObject.Find("HighlightColorSettings/ColorPicker/Header").GetComponent<Toggle>();

        var previewImage = GameObject.Find("HighlightColorSettings/ColorPicker/Header/PreviewImage").GetComponent<Image>();
        // The stored color's r, g and b are used with full alpha.
        var highlightColor = new Color(SettingsData.HighlightColor.r, SettingsData.HighlightColor.g, SettingsData.HighlightColor.b);
        previewImage.color = highlightColor;

        colorPicker.CurrentColor = highlightColor;
        colorPicker.OnColorChanged.AddListener(OnColorPickerColorChanged);
        // Invoking the event by hand sends the starting color to every listener, including
        // OnColorPickerColorChanged, which writes it back to SettingsData.
        colorPicker.OnColorChanged.Invoke(highlightColor);

    }

    private void initZoomInWhenLiveUpdate()
    {
        zoomInWhenLiveUpdateToggle = GameObject.Find("ZoomInWhenLiveUpdateSettings/Toggle").GetComponent<Toggle>();
        // Here the listener is attached before isOn is set. If the stored value differs from the
        // toggle's scene state, the handler runs and writes the same value back.
        zoomInWhenLiveUpdateToggle.onValueChanged.AddListener(OnZoomInWhenLiveUpdateChanged);
        zoomInWhenLiveUpdateToggle.isOn = SettingsData.ZoomInWhenLiveUpdate;
    }

    public void OnZoomInWhenLiveUpdateChanged(bool value)
    {
        SettingsData.ZoomInWhenLiveUpdate = value;
    }

    public void OnColorPickerColorChanged(Color color)
    {
        // Only r, g and b reach SettingsData; the picker's alpha is not stored.
        var altUnityColor = new AltUnityColor(color.r, color.g, color.b);
        SettingsData.HighlightColor = altUnityColor;
    }
    public void OnHighlightWidthValueChanged(float value)
    {
        // "0.##" keeps at most two decimals: 1.234 shows "1.23", 2.5 shows "2.5", and 0 shows "0".
        highlightWidthInputField.text = value.ToString("0.##");
        SettingsData.HighlightWidth = value;
    }

    public void OnMaxFrameRateChanged(int value)
    {
        // value is the dropdown index, so 1 stores 30. UiEvents then announces the change.
        SettingsData.MaxFrameRate = MAXFRAMERATEOPTIONS[value];
        UiEvents.Instance.OnMaxFramerateChanged.Invoke();
    }


    public void OnBackgroundLiveUpdateChanged(bool value)
    {
        SettingsData.BackgroundLiveUpdate = value;
    }

    public void OnShowDisabledObjectsChanged(bool value)
    {
        SettingsData.ShowDisabledObjects = value;
        // Refreshes the inspector only while it is connected, so the new setting shows at once.
        if (InspectorController.IsConnected)
        {
            InspectorController.Instance.OnRefresh();
        }
    }

    public void OnCollapseHierarchyAtRefreshChanged(bool value)
    {
        SettingsData.ColapseHierarchyAtRefresh = value;
        if (InspectorController.IsConnected)
        {
            InspectorController.Instance.OnRefresh();
        }
    }

    public void OnThemeChanged(int value)
    {
        // The index maps through THEMEOPTIONS, with 0 for Dark and 1 for Light. ThemeData gets the
        // new colors before UiEvents notifies listeners, so the colors are in place before those
        // listeners run.
        SettingsData.UITheme = THEMEOPTIONS[value];
        ThemeData.SetThemeColors(SettingsData.UITheme);
        UiEvents.Instance.OnThemeChanged.Invoke();
    }
    public void OnImageQualityChanged(int value)
    {
        SettingsData.ImageQuality = IMAGEQUALITYOPTIONS[value];
        // A new screenshot at the new quality is requested only when connected and not already
        // live screenshotting. With an object selected, the request carries its id.
        if (InspectorController.IsConnected && !InspectorController.Instance.LiveScreenShoting)
        {
            if (InspectorController.Instance.SelectedObject != null)
            {
                InspectorController.Instance.OnGetScreenshot(InspectorController.Instance.SelectedObject.id);
            }
            else
            {
                InspectorController.Instance.OnGetScreenshot();

            }
        }
    }

    public void OnBackButtonPressed()
    {
        // Turns off the color picker's header toggle and hides the settings panel. Highlight color
        // listeners are notified once here rather than on each picker change, since
        // OnColorPickerColorChanged raises no event.
        colorPanelToggle.isOn = false;
        SettingsPanelCanvas.Hide();
        UiEvents.Instance.OnHighlightColorChanged.Invoke();
    }
}

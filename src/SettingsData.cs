/*
 * Keeps the settings panel's values in fields backed by PlayerPrefs. InitSettingsData has to run
 * before any getter is read; until then every field holds its type's default, so numbers read zero
 * and flags read false. Each setter updates its field and writes the same key that
 * InitSettingsData reads, so a later InitSettingsData, even in a new session, returns the value
 * that was set.
 */
using Altom.AltUnityDriver;
using UnityEngine;

/// <summary>
/// The settings panel's values, kept in PlayerPrefs: InitSettingsData reads them, with defaults
/// among the panel's options, and each setter stores and saves its value.
/// </summary>
public class SettingsData : ScriptableObject
{
    private UITheme uITheme;
    private AltUnityColor highlightColor;
    private float highlightWidth;
    private int maxFrameRate;
    private int imageQuality;
    private bool backgroundLiveUpdate;
    private bool showDisabledObjects;
    private bool colapseHierarchyAtRefresh;
    private bool zoomInWhenLiveUpdate;

    public void InitSettingsData()
    {
        // The theme is stored as its integer value, so renumbering or reordering the UITheme
        // members changes which theme an existing stored value selects.
        uITheme = (UITheme)PlayerPrefs.GetInt("UITheme", (int)UITheme.Dark);
        // The color is kept as three separate float keys with no alpha key, and its default is (1,
        // 0, 0). Each channel falls back on its own, so a missing HighlightColorG alone still
        // gives G = 0.
        highlightColor = new AltUnityColor(PlayerPrefs.GetFloat("HighlightColorR", 1), PlayerPrefs.GetFloat("HighlightColorG", 0), PlayerPrefs.GetFloat("HighlightColorB", 0));
        highlightWidth = PlayerPrefs.GetFloat("HighlightWidth", 2);
        maxFrameRate = PlayerPrefs.GetInt("MaxFrameRate", 60);
        imageQuality = PlayerPrefs.GetInt("ImageQuality", 100);
        // Flags are stored as the ints 0 or 1, and only an exact 1 reads as true.
        // ShowDisabledObjects is the only flag that defaults to true.
        backgroundLiveUpdate = PlayerPrefs.GetInt("BackgroundLiveUpdate", 0) == 1;
        showDisabledObjects = PlayerPrefs.GetInt("ShowDisabledObjects", 1) == 1;
        colapseHierarchyAtRefresh = PlayerPrefs.GetInt("ColapseHierarchyAtRefresh", 0) == 1;
        zoomInWhenLiveUpdate = PlayerPrefs.GetInt("ZoomInWhenLiveUpdate", 0) == 1;
    }

    public UITheme UITheme
    {
        get { return uITheme; }
        set { uITheme = value; store("UITheme", (int)value); }
    }

    public AltUnityColor HighlightColor
    {
        get { return highlightColor; }
        set
        {
            highlightColor = value;
            // The channels are written one key at a time, and Save runs only after all three are
            // set.
            PlayerPrefs.SetFloat("HighlightColorR", value.r);
            PlayerPrefs.SetFloat("HighlightColorG", value.g);
            PlayerPrefs.SetFloat("HighlightColorB", value.b);
            PlayerPrefs.Save();
        }
    }

    public float HighlightWidth
    {
        get { return highlightWidth; }
        set
        {
            highlightWidth = value;
            PlayerPrefs.SetFloat("HighlightWidth", value);
            PlayerPrefs.Save();
        }
    }

    public int MaxFrameRate
    {
        get { return maxFrameRate; }
        set { maxFrameRate = value; store("MaxFrameRate", value); }
    }

    public int ImageQuality
    {
        get { return imageQuality; }
        set { imageQuality = value; store("ImageQuality", value); }
    }

    public bool BackgroundLiveUpdate
    {
        get { return backgroundLiveUpdate; }
        set { backgroundLiveUpdate = value; store("BackgroundLiveUpdate", value ? 1 : 0); }
    }

    public bool ShowDisabledObjects
    {
        get { return showDisabledObjects; }
        set { showDisabledObjects = value; store("ShowDisabledObjects", value ? 1 : 0); }
    }

    public bool ColapseHierarchyAtRefresh
    {
        get { return colapseHierarchyAtRefresh; }
        set { colapseHierarchyAtRefresh = value; store("ColapseHierarchyAtRefresh", value ? 1 : 0); }
    }

    public bool ZoomInWhenLiveUpdate
    {
        get { return zoomInWhenLiveUpdate; }
        set { zoomInWhenLiveUpdate = value; store("ZoomInWhenLiveUpdate", value ? 1 : 0); }
    }

    /// <summary>
    /// Calls Save on every change, so each int or flag setter writes straight to storage. The float
    /// setters repeat the same set-then-save steps inline because this helper takes only an int.
    /// </summary>
    private void store(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}

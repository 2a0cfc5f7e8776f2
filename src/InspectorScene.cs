/*
 * Assembles the whole inspector UI from code through a layer of small helpers: node makes a
 * positioned object, and image, label, button, toggle, inputField, dropdown, slider and scrollView
 * build on it, with image and label adding the theme controllers. Build creates the shared
 * ScriptableObject data once and passes the same instances to every controller that takes them,
 * then calls one builder per area of the screen. Each builder adds a controller, assigns its
 * public fields from the objects it has just made and hooks UI events to the controller's methods.
 * Templates go under the Prefabs holder and reach controllers through their prefab fields; menus,
 * popups and overlays are built visible, then switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedColorPicker;
using Altom.AltUnityInspector.General.Ride;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The program's start. It builds in code the objects that the inspector's scene holds: every
/// controller on its object with its public fields set and its UI events wired, the prefabs under
/// an inactive holder, then it activates the root. Main points the driver at the game and runs the
/// player loop until Ctrl+C.
/// </summary>
public static class InspectorScene
{
    public static void Main(string[] args)
    {
        // Build runs to the end, leaving the root active, before the port is set; connect reads
        // Host and Port only when it runs.
        var root = Build();
        var driverController = root.GetComponentInChildren<AltUnityDriverController>();
        driverController.Host = "localhost";
        // The first argument, if any, is the port; further arguments are ignored, and a
        // non-numeric one makes int.Parse throw before the player loop starts.
        driverController.Port = args.Length > 0 ? int.Parse(args[0]) : 13000;
        Console.WriteLine("Inspector " + Application.version + ": waiting for the game at " + driverController.Host + ":" + driverController.Port + " (Ctrl+C quits)");
        Host.Run();
    }

    /// <summary>
    /// The root is kept inactive while it is built, so that no Awake runs before every field is
    /// set; InspectorController's object comes first, so that its Instance exists for all others.
    /// </summary>
    public static GameObject Build()
    {
        var root = new GameObject("Inspector");
        root.SetActive(false);
        // Each data asset is created once here and the same instance is handed to every controller
        // that takes it; for example, the settingsData read by InspectorController is the one
        // given to SettingsView and the hierarchy rows.
        var screenshotData = ScriptableObject.CreateInstance<ScreenshotData>();
        var settingsData = ScriptableObject.CreateInstance<SettingsData>();
        var themeData = ScriptableObject.CreateInstance<ThemeData>();
        var hierarchyData = ScriptableObject.CreateInstance<HierarchyData>();
        var searchData = ScriptableObject.CreateInstance<SearchData>();
        var elementInfoData = ScriptableObject.CreateInstance<ElementInfoData>();
        var sceneData = ScriptableObject.CreateInstance<SceneData>();
        var logsData = ScriptableObject.CreateInstance<LogsData>();

        var inspector = node("InspectorController", root.transform);
        var inspectorController = inspector.AddComponent<InspectorController>();
        // The driver controller lives on the same object as InspectorController and is reached
        // through this field.
        inspectorController.AltUnityDriverController = inspector.AddComponent<AltUnityDriverController>();
        inspectorController.ScreenshotData = screenshotData;
        inspectorController.SettingsData = settingsData;
        inspectorController.ThemeData = themeData;
        // These two controllers share the InspectorController object and get no fields set here.
        inspector.AddComponent<ApplicationFocusController>();
        inspector.AddComponent<ScreenSizeChangeController>();

        var prefabs = node("Prefabs", root.transform);
        // Inactive, so the templates built under it stay out of view and their components do not
        // wake; controllers get them through their prefab fields.
        prefabs.SetActive(false);

        buildHierarchy(root.transform, prefabs.transform, hierarchyData, searchData, sceneData, themeData, settingsData);
        buildDetails(root.transform, prefabs.transform, elementInfoData, themeData);
        buildScreenshot(root.transform, prefabs.transform, screenshotData, settingsData, sceneData);
        buildSettings(root.transform, settingsData, themeData);
        buildLogs(root.transform, prefabs.transform, logsData);
        buildUpdatePopup(root.transform);

        root.SetActive(true);
        return root;
    }

    private static void buildHierarchy(Transform root, Transform prefabs, HierarchyData hierarchyData, SearchData searchData, SceneData sceneData, ThemeData themeData, SettingsData settingsData)
    {
        // node's numbers are local x and y, then width and height; the hierarchy panel is 320 by
        // 480 with its centre at (170, 360).
        var hierarchy = node("Hierarchy", root, 170, 360, 320, 480);
        // The scroll view sits 30 below the panel's centre, 400 high, under the 30-high search bar
        // at y = 200.
        var scrollRect = scrollView("HierarchyScrollView", hierarchy.transform, 0, -30, 320, 400);
        var searchBar = node("SearchBar", hierarchy.transform, 0, 200, 320, 30);
        var searchInputField = inputField("SearchInputField", searchBar.transform, 0, 0, 240);
        // The placeholder made by inputField is a TextMeshProUGUI, so the TMP_Text lookup finds
        // it.
        searchInputField.placeholder.GetComponent<TMP_Text>().text = "Search by";
        var inputSelector = label("InputSelector", searchBar.transform, "", -100, 0, 60);
        // Starts hidden; MenuNavigationController below receives this same object as
        // InputSelector.
        inputSelector.gameObject.SetActive(false);
        var selectors = node("SelectorsMenu", hierarchy.transform, 0, 110, 160, 150);
        // The search controller lives on the search bar, and all its references are the objects
        // made around it.
        var searchController = searchBar.AddComponent<SearchHierarchyController>();
        searchController.SearchInputField = searchInputField;
        searchController.SelectorsImg = selectors;
        searchController.InputSelector = inputSelector;
        searchController.ThemeData = themeData;
        searchController.CurrentMatchOutOfAllMatches = label("CurrentMatch", searchBar.transform, "", 140, 0, 60);
        // Hidden at start while the controller keeps a reference to it.
        searchController.ResetSearchButton = button("ResetSearchButton", searchBar.transform, "x", searchController.OnResetSearch, 125, 0, 20);
        searchController.ResetSearchButton.gameObject.SetActive(false);
        // Selector is the "By" button left of the field, and its click goes to
        // OnSelectorChosenChanged.
        searchController.Selector = button("SelectorButton", searchBar.transform, "By", searchController.OnSelectorChosenChanged, -145, 0, 30);
        searchController.SearchData = searchData;
        searchInputField.onValueChanged.AddListener(searchController.OnSearchTextChange);
        // These listeners drop the text argument the input field passes.
        searchInputField.onDeselect.AddListener(text => searchController.OnDeselectInputField());
        searchInputField.onEndEdit.AddListener(text => searchController.DiscardEnter());

        // Added after the search bar's controller, so that on a lost connection the search resets
        // before the hierarchy empties its rows.
        var hierarchyController = hierarchy.AddComponent<HierarchyController>();
        hierarchyController.ParentElementPrefab = hierarchyRow("ParentElement", prefabs, true, hierarchyData, themeData, settingsData);
        hierarchyController.ChildElementPrefab = hierarchyRow("ChildElement", prefabs, false, hierarchyData, themeData, settingsData);
        hierarchyController.Content = scrollRect.content.gameObject;
        hierarchyController.HierarchyData = hierarchyData;
        hierarchyController.ScrollRect = scrollRect;
        hierarchyController.SearchData = searchData;

        var menuNavigation = selectors.AddComponent<MenuNavigationController>();
        var selectorNames = new[] { "Name", "Tag", "Layer", "Component", "Id", "Path", "Text" };
        // The option buttons get no click listener here; they are stacked 20 apart, from y = 60
        // for "Name" (i = 0) down to y = -60 for "Text" (i = 6), inside the 150-high menu.
        menuNavigation.Options = selectorNames.Select((name, i) => button(name + "Option", selectors.transform, name, null, 0, 60 - i * 20, 160)).ToArray();
        menuNavigation.SearchInputField = searchInputField.gameObject;
        menuNavigation.InputSelector = inputSelector.gameObject;
        menuNavigation.ThemeData = themeData;
        // Hidden only after its options exist as children.
        selectors.SetActive(false);

        var menu = node("HierarchyMenu", hierarchy.transform, 0, 0, 150, 80);
        image(menu, ImageColorOptions.Neutral);
        // MenuController sits on the hierarchy object, while the menu object it is given is a
        // separate child, hidden at the end.
        var menuController = hierarchy.AddComponent<MenuController>();
        menuController.Menu = menu;
        menuController.SceneData = sceneData;
        button("ExpandAllButton", menu.transform, "Expand all", menuController.OnExpandAllChildrenInScene, 0, 30, 150);
        button("CollapseAllButton", menu.transform, "Collapse all", menuController.OnCollapseAllChildrenInScene, 0, 10, 150);
        menuController.UnloadSceneButton = button("UnloadSceneButton", menu.transform, "Unload scene", menuController.UnloadScene, 0, -10, 150);
        menuController.UnloadOtherSceneButton = button("UnloadOtherScenesButton", menu.transform, "Unload other scenes", menuController.UnloadOtherScenes, 0, -30, 150);
        menu.SetActive(false);
    }

    /// <summary>
    /// A hierarchy row; the expandable one has the arrow that folds its children.
    /// </summary>
    private static GameObject hierarchyRow(string name, Transform parent, bool isExpandable, HierarchyData hierarchyData, ThemeData themeData, SettingsData settingsData)
    {
        // The row carries the ElementController and LayoutElement; the panel inside it carries the
        // highlight image and the selection button.
        var row = node(name, parent, 0, 0, 300, 20);
        var panel = node("Panel", row.transform, 0, 0, 300, 20);
        var panelImage = image(panel, ImageColorOptions.Highlight);
        var selectionButton = panel.AddComponent<Button>();
        // The scene icon is 16 by 16, 125 left of the panel's centre.
        var sceneIcon = node("SceneIcon", panel.transform, -125, 0, 16, 16);
        var elementController = row.AddComponent<ElementController>();
        elementController.HierarchyData = hierarchyData;
        elementController.LayoutElement = row.AddComponent<LayoutElement>();
        elementController.RectTransformPanel = (RectTransform)panel.transform;
        elementController.PanelImage = panelImage;
        elementController.SceneIconImage = image(sceneIcon, ImageColorOptions.accent);
        // The text starts empty at x = 20, leaving the left part of the row to the arrow and icon.
        elementController.Text = label("Text", panel.transform, "", 20, 0, 260);
        elementController.IsExpandable = isExpandable;
        elementController.ThemeData = themeData;
        elementController.SettingsData = settingsData;
        elementController.ObjectSelectionButton = selectionButton;
        selectionButton.onClick.AddListener(elementController.OnElementClicked);
        // Only the parent template gets the arrow; the child template leaves DropDownImage unset.
        if (isExpandable)
        {
            var arrow = node("Arrow", panel.transform, -142, 0, 16, 16);
            elementController.DropDownImage = image(arrow, ImageColorOptions.accent);
            arrow.AddComponent<Button>().onClick.AddListener(elementController.OnDropDownButtonClick);
        }
        return row;
    }

    private static void buildDetails(Transform root, Transform prefabs, ElementInfoData elementInfoData, ThemeData themeData)
    {
        var header = node("ElementInfoHeader", root, 1120, 690, 300, 30);
        var headerView = header.AddComponent<ElementInfoHeaderView>();
        button("SettingsButton", header.transform, "Settings", headerView.OnSettingsButtonPressed, -100, 0, 90);
        button("DisconnectButton", header.transform, "Disconnect", headerView.OnDisconnectButtonPressed, 0, 0, 90);
        // This button raises OnLogsActivated on UiEvents directly rather than calling the header
        // view.
        button("LogsButton", header.transform, "Logs", () => UiEvents.Instance.OnLogsActivated.Invoke(), 100, 0, 90);

        var details = scrollView("DetailsScrollView", root, 1120, 340, 300, 640);
        var content = details.content.gameObject;
        // The content gets a fixed height of 1200 in place of the zero height scrollView gives it.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 1200);
        content.AddComponent<LayoutController>();
        // ElementDetailsScrollBarController lives on the scrollbar object scrollView made, and
        // gets that view's viewport, rect and content.
        var scrollBarController = details.verticalScrollbar.gameObject.AddComponent<ElementDetailsScrollBarController>();
        scrollBarController.ViewPort = details.viewport;
        scrollBarController.ScrollRect = details;
        scrollBarController.Content = details.content;

        var objectInformation = node("ObjectInformation", content.transform, 0, -120, 300, 200);
        var informationView = objectInformation.AddComponent<ObjectInformationView>();
        var fieldNames = new[] { "Name", "Id", "WorldX", "WorldY", "WorldZ", "ScreenX", "ScreenY", "ScreenZ", "Path", "AltId" };
        // The fields are stacked from y = 90 (Name) down to y = -90 (AltId); the assignments below
        // pick them by index, so the order of fieldNames must match them.
        var fields = fieldNames.Select((name, i) => inputField(name, objectInformation.transform, 0, 90 - i * 20, 280)).ToArray();
        informationView.ObjectName = fields[0];
        informationView.ObjectId = fields[1];
        informationView.ObjectWorldX = fields[2];
        informationView.ObjectWorldY = fields[3];
        informationView.ObjectWorldZ = fields[4];
        informationView.ObjectScreenX = fields[5];
        informationView.ObjectScreenY = fields[6];
        informationView.ObjectScreenZ = fields[7];
        informationView.Path = fields[8];
        informationView.AltId = fields[9];
        // The header sits at y = 0 in the content, above objectInformation at -120, and starts
        // unfolded.
        section("ObjectInformationHeader", content.transform, "Object", objectInformation, 0);

        var versions = node("Versions", content.transform, 0, -260, 300, 60);
        var versionsController = versions.AddComponent<VersionsController>();
        // The three version fields are stacked 20 apart at y = 20, 0 and -20.
        versionsController.InspectorVersionInputFieldText = inputField("InspectorVersion", versions.transform, 0, 20, 280);
        versionsController.DriverVersionInputFieldText = inputField("DriverVersion", versions.transform, 0, 0, 280);
        versionsController.ServerVersionInputFieldText = inputField("ServerVersion", versions.transform, 0, -20, 280);
        section("VersionsHeader", content.transform, "Versions", versions, -220);

        var componentArea = node("ComponentArea", content.transform, 0, -400, 300, 200);
        var componentContent = node("ComponentContent", componentArea.transform, 0, 0, 300, 200);
        label("ComponentsHeader", componentContent.transform, "Components", 0, 90, 280);
        // A template under Prefabs; its Button is added further down, once the controller it calls
        // into exists.
        var componentRow = node("ComponentRow", prefabs, 0, 0, 280, 40);
        image(componentRow, ImageColorOptions.Neutral);
        var componentController = componentRow.AddComponent<ComponentController>();
        componentController.Name = inputField("Name", componentRow.transform, 0, 10, 280);
        componentController.AssemblyNameValue = inputField("Assembly", componentRow.transform, 0, -10, 280);

        var methodsFieldsProperties = node("MethodsFieldsProperties", content.transform, 0, -700, 300, 400);
        var methodsFieldsPropertiesController = methodsFieldsProperties.AddComponent<MethodsFieldsPropertiesController>();
        methodsFieldsPropertiesController.ThemeData = themeData;
        methodsFieldsPropertiesController.ComponentName = inputField("ComponentName", methodsFieldsProperties.transform, 0, 190, 280);
        methodsFieldsPropertiesController.AssemblyName = inputField("AssemblyName", methodsFieldsProperties.transform, 0, 170, 280);
        // The controller holds the buttons' GameObjects, not their Button components.
        methodsFieldsPropertiesController.MethodsButton = button("MethodsButton", methodsFieldsProperties.transform, "Methods", methodsFieldsPropertiesController.MethodsButtonPressed, -100, 150, 90).gameObject;
        methodsFieldsPropertiesController.FieldsButton = button("FieldsButton", methodsFieldsProperties.transform, "Fields", methodsFieldsPropertiesController.FieldsButtonsPressed, 0, 150, 90).gameObject;
        methodsFieldsPropertiesController.PropertiesButton = button("PropertiesButton", methodsFieldsProperties.transform, "Properties", methodsFieldsPropertiesController.PropertiesButtonPressed, 100, 150, 90).gameObject;
        var componentButton = componentRow.AddComponent<Button>();
        componentButton.onClick.AddListener(methodsFieldsPropertiesController.Clear);
        // UnityEvent runs listeners in the order they were added, so Clear runs before
        // SelectComponent on every click.
        componentButton.onClick.AddListener(componentController.SelectComponent);

        var methodRow = treeRow("MethodRow", prefabs);
        var methodController = methodRow.AddComponent<MethodController>();
        // The ImageThemeColorController found here is the one that treeRow's image call added.
        methodController.PanelColor = methodRow.GetComponent<ImageThemeColorController>();
        methodController.NameInputField = inputField("Name", methodRow.transform, 10, 0, 260);
        methodController.DropDownImage = arrow(methodRow.transform, methodController.DropDownPressed);
        var methodsPanel = treePanel("MethodsPanel", methodsFieldsProperties.transform);
        var methodsView = methodsPanel.AddComponent<MethodsViewController>();
        methodsView.Prefab = methodRow;
        methodsView.ElementInfoData = elementInfoData;
        scrollController(methodsPanel);
        methodsFieldsPropertiesController.MethodsPanel = methodsPanel;

        var fieldRow = treeRow("FieldRow", prefabs);
        var fieldController = fieldRow.AddComponent<FieldController>();
        fieldController.PanelColor = fieldRow.GetComponent<ImageThemeColorController>();
        // One row template holds both a primitive variant, with name and value side by side, and a
        // non-primitive variant with an arrow; both sit at the same place and FieldController gets
        // both.
        fieldController.PrimitivePrefab = node("Primitive", fieldRow.transform, 0, 0, 280, 20);
        fieldController.PrimitiveName = inputField("Name", fieldController.PrimitivePrefab.transform, -70, 0, 140);
        fieldController.PrimitiveValue = inputField("Value", fieldController.PrimitivePrefab.transform, 70, 0, 140);
        fieldController.NonPrimitivePrefab = node("NonPrimitive", fieldRow.transform, 0, 0, 280, 20);
        fieldController.NonPrimitiveName = inputField("Name", fieldController.NonPrimitivePrefab.transform, 10, 0, 260);
        fieldController.DropDownImage = arrow(fieldController.NonPrimitivePrefab.transform, fieldController.DropDownPressed);
        methodsFieldsPropertiesController.FieldsPanel = fieldsPanel("FieldsPanel", methodsFieldsProperties.transform, fieldRow, true, elementInfoData);
        // Fields and properties share one row template and differ only in DisplayFields.
        methodsFieldsPropertiesController.PropertiesPanel = fieldsPanel("PropertiesPanel", methodsFieldsProperties.transform, fieldRow, false, elementInfoData);

        // Wired last because its controller refers to the views and templates made above.
        var elementInfo = node("ElementInfo", content.transform);
        var elementInfoController = elementInfo.AddComponent<ElementInfoController>();
        elementInfoController.ObjectInformationView = informationView;
        elementInfoController.MethodsFieldsPropertiesController = methodsFieldsPropertiesController;
        elementInfoController.ComponentPrefab = componentRow;
        elementInfoController.ComponentContent = componentContent;
        elementInfoController.ComponentArea = componentArea;
        elementInfoController.ElementInfoData = elementInfoData;
    }

    /// <summary>
    /// A foldable section's header: its arrow shows or hides the content.
    /// </summary>
    private static void section(string name, Transform parent, string text, GameObject content, float y)
    {
        // Built with no click listener, because the one it needs belongs to
        // DropDownButtonController, added next.
        var header = button(name, parent, text, null, 0, y, 300);
        var dropDownButton = header.gameObject.AddComponent<DropDownButtonController>();
        dropDownButton.ObjectToReveal = content;
        // sprite returns a blank 1×1 sprite that carries only the given name.
        dropDownButton.DownArrow = sprite("DownArrow");
        dropDownButton.RightArrow = sprite("RightArrow");
        // DropDownImage is the header button's own image, not a separate arrow object.
        dropDownButton.DropDownImage = header.image;
        dropDownButton.IsShowing = true;
        header.onClick.AddListener(dropDownButton.DropDownPressed);
    }

    private static GameObject treeRow(string name, Transform prefabs)
    {
        var row = node(name, prefabs, 0, 0, 280, 20);
        image(row, ImageColorOptions.Neutral);
        return row;
    }

    private static Image arrow(Transform parent, UnityAction onClick)
    {
        // Placed at x = -135, near the left edge of the 280-wide row it goes into; the returned
        // image becomes the controller's DropDownImage.
        var arrow = node("Arrow", parent, -135, 0, 16, 16);
        arrow.AddComponent<Button>().onClick.AddListener(onClick);
        return image(arrow, ImageColorOptions.accent);
    }

    /// <summary>
    /// A panel that shows a tree view in a scroll view; the panels start hidden.
    /// </summary>
    private static GameObject treePanel(string name, Transform parent)
    {
        // Placed 50 below the parent's centre at 300 by 300, the same size as the scroll view that
        // scrollController puts inside it.
        var panel = node(name, parent, 0, -50, 300, 300);
        panel.SetActive(false);
        return panel;
    }

    private static GameObject fieldsPanel(string name, Transform parent, GameObject fieldRow, bool displayFields, ElementInfoData elementInfoData)
    {
        var panel = treePanel(name, parent);
        var fieldsView = panel.AddComponent<FieldsViewController>();
        fieldsView.Prefab = fieldRow;
        fieldsView.DisplayFields = displayFields;
        fieldsView.ElementInfoData = elementInfoData;
        scrollController(panel);
        return panel;
    }

    /// <summary>
    /// Added after the tree view on the same object, since it looks the view up in its Awake.
    /// </summary>
    private static void scrollController(GameObject panel)
    {
        // The scroll view is a child of the panel, so hiding the panel hides it too.
        var scrollRect = scrollView("ScrollView", panel.transform, 0, 0, 300, 300);
        var scrollController = panel.AddComponent<ScrollController>();
        scrollController.ScrollRect = scrollRect;
        scrollController.Content = scrollRect.content.gameObject;
    }

    private static void buildScreenshot(Transform root, Transform prefabs, ScreenshotData screenshotData, SettingsData settingsData, SceneData sceneData)
    {
        var screenshotView = node("ScreenshotView", root, 640, 330, 640, 420);
        var screenshotArea = node("ScreenshotArea", screenshotView.transform, 0, 0, 640, 400);
        // The screenshot sits in a 630 by 390 Mask inside the 640 by 400 area, so anything outside
        // the mask's rectangle is clipped.
        var mask = node("Mask", screenshotArea.transform, 0, 0, 630, 390);
        mask.AddComponent<Mask>();
        var screenshot = node("Screenshot", mask.transform, 0, 0, 630, 390);
        var rawImage = screenshot.AddComponent<RawImage>();
        screenshot.AddComponent<MouseOverThisObject>();
        var screenshotViewController = screenshotView.AddComponent<ScreenshotViewController>();
        screenshotViewController.ScreenshotData = screenshotData;
        screenshotViewController.Screenshot = rawImage;
        screenshotViewController.Mask = (RectTransform)mask.transform;
        screenshotViewController.ScreenshotArea = (RectTransform)screenshotArea.transform;
        screenshotViewController.SettingsData = settingsData;
        // Screenshot and ImageScreenshot are the same RawImage.
        screenshotViewController.ImageScreenshot = rawImage;

        var header = node("ScreenshotHeader", root, 640, 580, 640, 40);
        var liveUpdate = node("LiveUpdate", header.transform, -280, 0, 60, 20);
        var liveUpdateScript = liveUpdate.AddComponent<LiveUpdateSliderScript>();
        // The on and off images overlap at the same place inside LiveUpdate.
        image(node("ImageOn", liveUpdate.transform, 0, 0, 60, 20), ImageColorOptions.accent);
        image(node("ImageOff", liveUpdate.transform, 0, 0, 60, 20), ImageColorOptions.button);
        // The refresh button gets no click listener here.
        liveUpdateScript.RefreshButton = button("RefreshButton", header.transform, "Refresh", null, -200, 0, 80);

        var headerController = header.AddComponent<HeaderScreenshotController>();
        var liveUpdateLabel = button("LiveUpdateLabel", header.transform, "Live update", headerController.OnLiveUpdateLabelClicked, -280, 15, 90);
        // Each label is a button with an OverlayButtonController, and its click goes to
        // HeaderScreenshotController.
        liveUpdateLabel.gameObject.AddComponent<OverlayButtonController>();
        var timeScaleLabel = button("TimeScaleLabel", header.transform, "Time scale", headerController.OnTimeScaleLabelClicked, -100, 15, 90);
        timeScaleLabel.gameObject.AddComponent<OverlayButtonController>();

        var timeScale = node("TimeScale", header.transform, -100, 0, 160, 20);
        var timeScaleController = timeScale.AddComponent<TimeScaleSliderController>();
        // A whole-number slider from 0 to 20, starting at 10 without raising onValueChanged; the
        // listener drops the value it is given.
        timeScaleController.Slider = slider("Slider", timeScale.transform, 0, 20, 10, true);
        timeScaleController.Text = label("Text", timeScale.transform, "", 0, -15, 160);
        timeScaleController.Slider.onValueChanged.AddListener(value => timeScaleController.TimeScaleChanged());

        var actions = node("Actions", header.transform, 50, 0, 120, 20);
        var actionsController = actions.AddComponent<ActionsRadioGroupController>();
        // The ToggleGroup on the actions object groups the three toggles.
        var actionGroup = actions.AddComponent<ToggleGroup>();
        var actionNames = new[] { "Selecting", "Press", "Swipe" };
        for (var i = 0; i < actionNames.Length; i++)
        {
            // A C# for loop shares one loop variable among closures, so i is copied on each pass;
            // without the copy every toggle would call SetCurrentAction(3), the value i has after
            // the loop.
            var action = i;
            // Only a toggle turning on reacts; the first one starts on, set without notify, so
            // SetCurrentAction is not called for the starting state. The toggles sit at x = -40, 0
            // and 40.
            toggle(actionNames[i], actions.transform, i == 0, on =>
            {
                if (on)
                {
                    actionsController.SetCurrentAction(action);
                }
            }, actionGroup, -40 + i * 40);
        }

        var cameraDropDown = node("CameraDropDown", header.transform, 170, 0, 120, 20);
        label("Label", cameraDropDown.transform, "", -10, 0, 100);
        image(node("Arrow", cameraDropDown.transform, 50, 0, 16, 16), ImageColorOptions.accent);
        image(cameraDropDown, ImageColorOptions.button);
        var cameraDropDownController = cameraDropDown.AddComponent<CameraDropDownController>();
        cameraDropDownController.CameraDropDown = cameraDropDown.AddComponent<TMP_Dropdown>();
        cameraDropDownController.CameraDropDown.onValueChanged.AddListener(cameraDropDownController.ChangeCamera);

        var sceneDropDown = node("SceneDropDown", header.transform, 270, 0, 80, 20);
        var sceneDropDownController = sceneDropDown.AddComponent<SceneDropDownController>();
        var loadSceneButton = button("LoadSceneButton", sceneDropDown.transform, "Scenes", null, 0, 0, 80);
        var sceneList = scrollView("SceneList", sceneDropDown.transform, 0, -110, 160, 200);
        var sceneToggle = node("SceneToggle", prefabs, 0, 0, 150, 20);
        var sceneToggleController = sceneToggle.AddComponent<SceneToggleController>();
        // The template's toggle is made with no group and no listener; the controller's
        // OnValueChanged is added right after.
        sceneToggleController.Toggle = toggle("Toggle", sceneToggle.transform, false, null, null, -65);
        sceneToggleController.ToggleText = label("Text", sceneToggle.transform, "", 10, 0, 120);
        sceneToggleController.Toggle.onValueChanged.AddListener(sceneToggleController.OnValueChanged);
        sceneDropDownController.SceneListContent = sceneList.content;
        sceneDropDownController.SceneTogglePrefab = sceneToggle;
        sceneDropDownController.ScrollViewObject = sceneList.gameObject;
        sceneDropDownController.LoadSceneButtonTransform = (RectTransform)loadSceneButton.transform;
        // The toggle list starts empty here.
        sceneDropDownController.ListOfSceneToggles = new List<SceneToggleController>();
        sceneDropDownController.SceneData = sceneData;
        var loadModes = node("LoadModes", sceneList.transform, 0, -110, 160, 20);
        var loadModeGroup = loadModes.AddComponent<ToggleGroup>();
        // Single starts off and Additive on, in one ToggleGroup; only Single has a listener, so
        // SingleToggleChecked receives Single's on and off changes.
        sceneDropDownController.SingleToggle = toggle("SingleToggle", loadModes.transform, false, sceneDropDownController.SingleToggleChecked, loadModeGroup, -60);
        sceneDropDownController.AdditiveToggle = toggle("AdditiveToggle", loadModes.transform, true, null, loadModeGroup, 20);
        sceneDropDownController.label = label("AdditiveLabel", loadModes.transform, "Additive", 60, 0, 60);
        sceneList.gameObject.SetActive(false);

        var liveUpdateOverlay = overlay("LiveUpdateOverlay", screenshotView.transform, "Live update fetches a new screenshot as soon as the last one arrives.");
        var timeScaleOverlay = overlay("TimeScaleOverlay", screenshotView.transform, "The slider sets the game's time scale.");
        var screenshotAreaController = screenshotArea.AddComponent<ScreenshotAreaController>();
        screenshotAreaController.LiveUpdateOverlay = liveUpdateOverlay;
        screenshotAreaController.TimeScaleOverlay = timeScaleOverlay;
        // Both overlays are created visible, handed to ScreenshotAreaController, then switched
        // off.
        liveUpdateOverlay.gameObject.SetActive(false);
        timeScaleOverlay.gameObject.SetActive(false);

        var helpPanel = overlay("HelpPanel", screenshotView.transform, "Select an object, then one of its components, to see its methods, fields and properties.");
        helpPanel.gameObject.AddComponent<HelpPanelController>();
        // Unlike the other overlays, the help panel is not switched off; it is passed true through
        // ChangeVisibilityOfOverlayPanel.
        helpPanel.ChangeVisibilityOfOverlayPanel(true);
        var link = node("Link", helpPanel.transform, 0, -30, 300, 20);
        var linkText = link.AddComponent<TextMeshProUGUI>();
        linkText.text = "Read the <link=\"https://docs.example/inspector\">documentation</link>";
        // OpenHyperlinks is given the text that holds the link markup.
        link.AddComponent<OpenHyperlinks>().Text = linkText;
    }

    private static OverlayHelpController overlay(string name, Transform parent, string text)
    {
        // Every overlay is 400 by 100 at its parent's centre, with its text 20 above the middle.
        var overlay = node(name, parent, 0, 0, 400, 100);
        image(overlay, ImageColorOptions.Neutral);
        label("Text", overlay.transform, text, 0, 20, 380);
        return overlay.AddComponent<OverlayHelpController>();
    }

    private static void buildSettings(Transform root, SettingsData settingsData, ThemeData themeData)
    {
        var canvas = node("CanvasSettingsPanel", root, 640, 360, 600, 500);
        var settingsView = canvas.AddComponent<SettingsView>();
        settingsView.SettingsData = settingsData;
        settingsView.ThemeData = themeData;
        var panel = node("SettingsPanel", canvas.transform, 0, 0, 600, 500);
        image(panel, ImageColorOptions.Neutral);
        panel.AddComponent<CanvasPanelController>();
        var header = node("Header", panel.transform, 0, 230, 600, 30);
        // The back button gets no click listener here.
        button("BackButton", header.transform, "Back", null, -250, 0, 80);

        // settingsRow puts row index n at y = 190 - 40n: the theme row (0) at 190, the last row
        // (9) at -170.
        dropdown("Dropdown", settingsRow("ThemeSettings", panel.transform, "Theme", 0), "Dark", "Light");

        // The colour row takes index 1, and its 80-high picker, centred on that row at 150,
        // reaches down to 110, the slot of index 2; the next row therefore uses index 3.
        var colorRow = settingsRow("HighlightColorSettings", panel.transform, "Highlight colour", 1);
        var colorPicker = node("ColorPicker", colorRow, 100, 0, 200, 80);
        var picker = colorPicker.AddComponent<ColorPicker>();
        // The toggle at the top of the picker is 30 above its centre and holds a 20 by 20 preview
        // image.
        var colorToggle = toggle("Header", colorPicker.transform, false, null, null, 0, 30);
        node("PreviewImage", colorToggle.transform, 30, 0, 20, 20).AddComponent<Image>();
        var channels = new[] { ColorValueType.RGB_R, ColorValueType.RGB_G, ColorValueType.RGB_B };
        for (var i = 0; i < channels.Length; i++)
        {
            // Channel rows are named after their ColorValueType values and stacked at y = 10, -10
            // and -30.
            var channel = node(channels[i].ToString(), colorPicker.transform, 0, 10 - i * 20, 200, 20);
            var channelSlider = slider("Slider", channel.transform, 0, 255, 0, true);
            var channelInput = inputField("InputField (TMP)", channel.transform, 80, 0, 40);
            // The slider's changes go to SetText and finished edits go to ChangeSliderPosition,
            // with a MaxValue of 255 matching the slider's range.
            var setValue = channel.AddComponent<SetValueFromSlider>();
            setValue.InputField = channelInput;
            setValue.Slider = channelSlider;
            setValue.MaxValue = 255;
            channelSlider.onValueChanged.AddListener(setValue.SetText);
            channelInput.onEndEdit.AddListener(setValue.ChangeSliderPosition);
            var colorSlider = channel.AddComponent<ColorSlider>();
            colorSlider.Slider = channelSlider;
            colorSlider.Type = channels[i];
            // ColorSlider ties this slider to one channel of the shared picker.
            colorSlider.Picker = picker;
        }

        var widthRow = settingsRow("HighlightWidthSettings", panel.transform, "Highlight width", 3);
        // The width slider runs from 0 to 10 in fractions, starting at 0.
        var widthSlider = slider("Slider", widthRow, 0, 10, 0, false);
        var widthInput = inputField("InputField (TMP)", widthRow, 200, 0, 60);
        // The row gets the InputFieldController that the next line looks up again with
        // GetComponent.
        widthRow.gameObject.AddComponent<InputFieldController>().InputField = widthInput;
        // Two listeners on the width slider both receive each value, SetTextFromFloat first and
        // then SetValueFromSlider.SetText, both aimed at widthInput.
        widthSlider.onValueChanged.AddListener(widthRow.GetComponent<InputFieldController>().SetTextFromFloat);
        var widthValue = widthRow.gameObject.AddComponent<SetValueFromSlider>();
        widthValue.InputField = widthInput;
        widthValue.Slider = widthSlider;
        widthValue.MaxValue = 10;
        // IsFloat and a MaxValue of 10 match the slider's non-whole range of 0 to 10.
        widthValue.IsFloat = true;
        widthSlider.onValueChanged.AddListener(widthValue.SetText);
        widthInput.onEndEdit.AddListener(widthValue.ChangeSliderPosition);

        // The settings controls from here on get no listeners; dropdown options are listed in
        // index order, index 0 first.
        dropdown("Dropdown", settingsRow("MaxFramerateSettings", panel.transform, "Max frame rate", 4), "15", "30", "60", "120", "Unlimited");
        toggle("Toggle", settingsRow("RunLiveUpdateInBackgroundSettings", panel.transform, "Live update in background", 5), false, null);
        toggle("Toggle", settingsRow("ShowDisabledObjectsAtSettings", panel.transform, "Show disabled objects", 6), false, null);
        toggle("Toggle", settingsRow("CollapseHierarchyAtRefreshSettings", panel.transform, "Collapse hierarchy at refresh", 7), false, null);
        dropdown("Dropdown", settingsRow("ImageQualityHolder", panel.transform, "Image quality", 8), "100%", "75%", "50%", "25%");
        toggle("Toggle", settingsRow("ZoomInWhenLiveUpdateSettings", panel.transform, "Zoom in when live", 9), false, null);
    }

    private static Transform settingsRow(string name, Transform parent, string text, int index)
    {
        // Rows are 560 by 30 with their label 180 left of centre; each control's helper places it
        // to the right.
        var row = node(name, parent, 0, 190 - index * 40, 560, 30);
        label("Label", row.transform, text, -180, 0, 200);
        return row.transform;
    }

    private static void buildLogs(Transform root, Transform prefabs, LogsData logsData)
    {
        var logs = node("Logs", root, 640, 360, 800, 500);
        logs.AddComponent<Canvas>();
        var panel = node("LogsPanel", logs.transform, 0, 0, 800, 500);
        image(panel, ImageColorOptions.Neutral);
        var logsController = logs.AddComponent<LogsController>();
        logsController.LogsPanelController = panel.AddComponent<CanvasPanelController>();
        logsController.ScrollView = scrollView("ScrollView", panel.transform, 0, -20, 780, 400);
        var logEntry = node("LogEntry", prefabs, 0, 0, 760, 20);
        logEntry.AddComponent<TextMeshProUGUI>();
        // The log entry template is a single TextMeshProUGUI line, 760 wide, under Prefabs.
        logsController.LogEntry = logEntry;
        logsController.NotificationTextField = label("Notification", panel.transform, "", 0, -235, 300);
        // One handler serves all six toggles and drops the bool it is given.
        UnityAction<bool> optionsChanged = on => logsController.DebugOptionsChanged();
        // The six toggles sit in a row at y = 220, 40 apart from x = -360 to -160.
        logsController.ToggleLogToFile = toggle("LogToFile", panel.transform, false, optionsChanged, null, -360, 220);
        logsController.ToggleLogInfo = toggle("Info", panel.transform, true, optionsChanged, null, -320, 220);
        logsController.ToggleLogWarn = toggle("Warning", panel.transform, true, optionsChanged, null, -280, 220);
        logsController.ToggleLogError = toggle("Error", panel.transform, true, optionsChanged, null, -240, 220);
        logsController.ToggleLogException = toggle("Exception", panel.transform, true, optionsChanged, null, -200, 220);
        logsController.ToggleAutoScroll = toggle("AutoScroll", panel.transform, true, optionsChanged, null, -160, 220);
        // A whole-number slider from 1 to 10000, starting at 1000 without raising onValueChanged.
        logsController.LogRecycleSlider = slider("RecycleSlider", panel.transform, 1, 10000, 1000, true);
        logsController.LogRecycleSlider.onValueChanged.AddListener(value => logsController.CounterSliderChanged());
        logsController.LogRecycleCounter = label("RecycleCounter", panel.transform, "", 120, 220, 80);
        logsController.LogsData = logsData;
        // The buttons form two rows of three, at y = 220 and 195, with x = 200, 260 and 320.
        button("TopButton", panel.transform, "Top", logsController.ScrollToTop, 200, 220, 50);
        button("BottomButton", panel.transform, "Bottom", logsController.ScrollToBottom, 260, 220, 50);
        button("CopyButton", panel.transform, "Copy", logsController.Copy, 320, 220, 50);
        button("LocationButton", panel.transform, "Location", logsController.OpenLogsLocation, 200, 195, 50);
        button("ClearButton", panel.transform, "Clear", logsController.Clear, 260, 195, 50);
        button("CloseButton", panel.transform, "Close", logsController.Hide, 320, 195, 50);
        // ScrollController sits on the logs object and gets the same scroll view as
        // LogsController.
        var scrollController = logs.AddComponent<ScrollController>();
        scrollController.ScrollRect = logsController.ScrollView;
        scrollController.Content = logsController.ScrollView.content.gameObject;
    }

    private static void buildUpdatePopup(Transform root)
    {
        var update = node("NewVersionUpdate", root);
        // The controller stays on the active parent while only the popup child is hidden.
        var updateController = update.AddComponent<NewVersionUpdateController>();
        var popup = node("UpdatePopup", update.transform, 640, 360, 400, 120);
        image(popup, ImageColorOptions.Neutral);
        updateController.UpdatePanel = popup.AddComponent<CanvasPanelController>();
        // The description starts empty.
        updateController.PopupDescription = label("Description", popup.transform, "", 0, 20, 380);
        button("UpdateButton", popup.transform, "Update", updateController.UpdateButtonPressed, -60, -30, 100);
        button("CloseButton", popup.transform, "Close", updateController.Hide, 60, -30, 100);
        popup.SetActive(false);
    }

    private static GameObject node(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 20)
    {
        var gameObject = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to the parent; the
        // default size is 100 by 20.
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y);
        ((RectTransform)gameObject.transform).sizeDelta = new Vector2(width, height);
        return gameObject;
    }

    /// <summary>
    /// An image tinted by the theme; the theme controller finds the image in its Awake.
    /// </summary>
    private static Image image(GameObject gameObject, ImageColorOptions colorOption)
    {
        var image = gameObject.AddComponent<Image>();
        gameObject.AddComponent<ImageThemeColorController>().ImageColorOption = colorOption;
        return image;
    }

    private static Sprite sprite(string name)
    {
        // Each call makes a fresh 1×1 texture, and the sprite covers all of it with its pivot at
        // the corner.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    private static TextMeshProUGUI label(string name, Transform parent, string text, float x = 0, float y = 0, float width = 100)
    {
        // The height is fixed at 20 whatever the width.
        var gameObject = node(name, parent, x, y, width, 20);
        var label = gameObject.AddComponent<TextMeshProUGUI>();
        label.text = text;
        gameObject.AddComponent<TextThemeController>();
        return label;
    }

    private static Button button(string name, Transform parent, string text, UnityAction onClick, float x = 0, float y = 0, float width = 100)
    {
        var gameObject = node(name, parent, x, y, width, 20);
        image(gameObject, ImageColorOptions.button);
        var button = gameObject.AddComponent<Button>();
        // onClick may be null; the button then gets its listener from the caller, or none at all.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        // The caption label spans the button's full width.
        label("Text", gameObject.transform, text, 0, 0, width);
        return button;
    }

    private static Toggle toggle(string name, Transform parent, bool isOn, UnityAction<bool> onValueChanged, ToggleGroup group = null, float x = 0, float y = 0)
    {
        var gameObject = node(name, parent, x, y, 20, 20);
        image(gameObject, ImageColorOptions.button);
        var toggle = gameObject.AddComponent<Toggle>();
        if (group != null)
        {
            toggle.group = group;
        }
        // The starting state is set without raising onValueChanged, and the listener is only added
        // afterwards, so it never sees that initial value.
        toggle.SetIsOnWithoutNotify(isOn);
        if (onValueChanged != null)
        {
            toggle.onValueChanged.AddListener(onValueChanged);
        }
        return toggle;
    }

    private static TMP_InputField inputField(string name, Transform parent, float x = 0, float y = 0, float width = 100)
    {
        var gameObject = node(name, parent, x, y, width, 20);
        image(gameObject, ImageColorOptions.Neutral);
        var inputField = gameObject.AddComponent<TMP_InputField>();
        // Text and placeholder are two overlapping labels across the field's full width.
        inputField.textComponent = label("Text", gameObject.transform, "", 0, 0, width);
        inputField.placeholder = label("Placeholder", gameObject.transform, "", 0, 0, width);
        return inputField;
    }

    private static TMP_Dropdown dropdown(string name, Transform parent, params string[] options)
    {
        // Every dropdown sits at x = 100 in its row and lists the options in the order given.
        var gameObject = node(name, parent, 100, 0, 120, 20);
        image(gameObject, ImageColorOptions.button);
        var dropdown = gameObject.AddComponent<TMP_Dropdown>();
        dropdown.AddOptions(options.ToList());
        return dropdown;
    }

    private static Slider slider(string name, Transform parent, float minValue, float maxValue, float value, bool wholeNumbers)
    {
        var slider = node(name, parent, 60, 0, 120, 20).AddComponent<Slider>();
        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.wholeNumbers = wholeNumbers;
        // Range and whole-number mode are set before the value, so the value is fitted to them; it
        // is set without raising onValueChanged. Every slider sits at x = 60.
        slider.SetValueWithoutNotify(value);
        return slider;
    }

    private static ScrollRect scrollView(string name, Transform parent, float x, float y, float width, float height)
    {
        var gameObject = node(name, parent, x, y, width, height);
        image(gameObject, ImageColorOptions.Neutral);
        var scrollRect = gameObject.AddComponent<ScrollRect>();
        var viewport = node("Viewport", gameObject.transform, 0, 0, width, height);
        viewport.AddComponent<Mask>();
        scrollRect.viewport = (RectTransform)viewport.transform;
        // Content starts at zero height with its centre on the viewport's top edge, at y = height
        // / 2.
        scrollRect.content = (RectTransform)node("Content", viewport.transform, 0, height / 2, width, 0).transform;
        // The scrollbar is 10 wide along the right edge: for a 320-wide view its centre is at x =
        // 155.
        var scrollbarObject = node("Scrollbar", gameObject.transform, width / 2 - 5, 0, 10, height);
        image(scrollbarObject, ImageColorOptions.accent);
        scrollRect.verticalScrollbar = scrollbarObject.AddComponent<Scrollbar>();
        // A vertical scrollbar value of 1 is the top, so views start scrolled to the top.
        scrollRect.verticalScrollbar.value = 1;
        var sizeController = scrollbarObject.AddComponent<ScrollBarSizeController>();
        // ScrollBarSizeController is called on every scroll change; the value itself is dropped.
        scrollRect.verticalScrollbar.onValueChanged.AddListener(value => sizeController.ResizeScrollBar());
        return scrollRect;
    }
}

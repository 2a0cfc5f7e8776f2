/*
 * Lazily created singleton holding one object per UI event, so publishers and listeners reach the
 * same events through UiEvents.Instance. The theme, screen-size and scrolling controllers use it
 * that way. Each event is created once in the private constructor and exposed through a property
 * with a private setter. Callers can add, remove and invoke listeners but cannot replace an event.
 */
using UnityEngine;

public class UiEvents
{
    /// <summary>
    /// Created on first access without locking; the shown callers all reach it from MonoBehaviour
    /// callbacks.
    /// </summary>
    private static UiEvents instance;
    public SelectedElementChangedEvent OnSelectedElementChanged { get; private set; }
    public ObjectComponentsChangedEvent OnObjectComponentsChanged { get; private set; }
    public ComponentMethodsChangedEvent OnComponentMethodsChanged { get; private set; }
    public ServerVersionReceivedEvent OnServerVersionReceived { get; private set; }
    public PropertyValueReceivedEvent OnPropertyValueReceived { get; private set; }
    public GetAllLoadedScene OnGetAllLoadedScene { get; private set; }
    public AllElementsChangedEvent OnAllElementsChanged { get; private set; }
    public ComponentFieldsChangedEvent OnComponentFieldsChanged { get; private set; }
    public ComponentPropertiesChangedEvent OnComponentPropertiesChanged { get; private set; }
    public AllScenesChangedEvent OnAllScenesChanged { get; private set; }
    public ConnectedEvent OnConnect { get; private set; }
    public ConnectionLostEvent OnConnectionLost { get; private set; }
    public LicenseActivatedEvent OnLicenseActivated { get; private set; }
    public LogsActivatedEvent OnLogsActivated { get; private set; }
    public AllCamerasChangedEvent OnAllCamerasChanged { get; private set; }
    public MaxFramerateChangedEvent OnMaxFramerateChanged { get; private set; }
    /// <summary>
    /// When this fires, themed images and texts read InspectorController's theme data again.
    /// </summary>
    public ThemeChangedEvent OnThemeChanged { get; private set; }
    public ScreenshotChangedEvent OnScreenshotChanged { get; private set; }
    /// <summary>
    /// Raised by ScreenSizeChangeController when the resolution changes. Overlays check their
    /// proportion rule again, and ScrollController lays out its rows again.
    /// </summary>
    public ScreenSizeChangedEvent OnScreensizeChanged { get; private set; }
    public ScreenActionChangedEvent OnScreenActionChanged { get; private set; }
    public ElementExpandToggleEvent OnElementExpandToggled { get; private set; }
    public ShowHideLiveUpdateOverlayEvent OnShowHideLiveUpdateOverlay { get; private set; }
    public ShowHideTimeScaleOverlayEvent OnShowHideTimeScaleOverlay { get; private set; }
    public ComponentPropertyAddedEvent OnComponentPropertyAdded { get; private set; }
    public ObjectPathChangedEvent OnObjectPathChanged { get; private set; }
    public ValueInSearchbarChanged OnValueInSearchbarChanged { get; private set; }
    public ResetSearch OnResetSearch { get; private set; }
    public DeselectElement OnDeselectElement { get; private set; }
    public FindNextMatch OnFindNextMatch { get; private set; }
    public FindPreviousMatch OnFindPreviousMatch { get; private set; }
    public SetCurrentMatchOutOfAllMatches OnSetCurrentMatchOutOfAllMatches { get; private set; }
    public SelectorChosen OnSelectorChosen { get; private set; }
    public ObjectAltIdChangedEvent OnObjectAltIdChanged { get; private set; }
    public HighlightColorChanged OnHighlightColorChanged { get; private set; }
    public MatchingElementsResponse OnMatchingElementsResponse { get; private set; }
    public RightClickSceneInHierarchy OnRightClickSceneInHierarchy { get; private set; }
    public GetMatchingElementsError OnGetMatchingElementsError { get; private set; }
    public ShowHierarchyMenu OnShowHierarchyMenu { get; private set; }
    public ExpandChildrenInScene OnExpandChildrenInScene { get; private set; }
    public CollapseChildrenInScene OnCollapseChildrenInScene { get; private set; }
    public SelectorsMenuActivated OnSelectorsMenuActivated { get; private set; }
    public SceneToggleChanged OnSceneToggleChanged { get; private set; }

    public static UiEvents Instance
    {
        get
        {
            // The instance is never reset, so listeners stay attached until their components
            // remove them, as the theme controllers do in OnDestroy.
            if (instance == null)
            {
                instance = new UiEvents();
            }

            return instance;
        }
    }

    /// <summary>
    /// Being private, Instance is the only way to get the object. Each property is assigned here,
    /// so none is null after construction.
    /// </summary>
    private UiEvents()
    {
        OnSelectedElementChanged = new SelectedElementChangedEvent();
        OnObjectComponentsChanged = new ObjectComponentsChangedEvent();
        OnComponentMethodsChanged = new ComponentMethodsChangedEvent();
        OnServerVersionReceived = new ServerVersionReceivedEvent();
        OnPropertyValueReceived = new PropertyValueReceivedEvent();
        OnGetAllLoadedScene = new GetAllLoadedScene();
        OnAllElementsChanged = new AllElementsChangedEvent();
        OnComponentFieldsChanged = new ComponentFieldsChangedEvent();
        OnComponentPropertiesChanged = new ComponentPropertiesChangedEvent();
        OnAllScenesChanged = new AllScenesChangedEvent();
        OnConnect = new ConnectedEvent();
        OnConnectionLost = new ConnectionLostEvent();
        OnLicenseActivated = new LicenseActivatedEvent();
        OnLogsActivated = new LogsActivatedEvent();
        OnAllCamerasChanged = new AllCamerasChangedEvent();
        OnMaxFramerateChanged = new MaxFramerateChangedEvent();
        OnThemeChanged = new ThemeChangedEvent();
        OnScreenshotChanged = new ScreenshotChangedEvent();
        OnScreensizeChanged = new ScreenSizeChangedEvent();
        OnScreenActionChanged = new ScreenActionChangedEvent();
        OnElementExpandToggled = new ElementExpandToggleEvent();
        OnShowHideLiveUpdateOverlay = new ShowHideLiveUpdateOverlayEvent();
        OnShowHideTimeScaleOverlay = new ShowHideTimeScaleOverlayEvent();
        OnComponentPropertyAdded = new ComponentPropertyAddedEvent();
        OnObjectPathChanged = new ObjectPathChangedEvent();
        OnValueInSearchbarChanged = new ValueInSearchbarChanged();
        OnResetSearch = new ResetSearch();
        OnDeselectElement = new DeselectElement();
        OnFindNextMatch = new FindNextMatch();
        OnFindPreviousMatch = new FindPreviousMatch();
        OnSetCurrentMatchOutOfAllMatches = new SetCurrentMatchOutOfAllMatches();
        OnSelectorChosen = new SelectorChosen();
        OnObjectAltIdChanged = new ObjectAltIdChangedEvent();
        OnHighlightColorChanged = new HighlightColorChanged();
        OnMatchingElementsResponse = new MatchingElementsResponse();
        OnRightClickSceneInHierarchy = new RightClickSceneInHierarchy();
        OnGetMatchingElementsError = new GetMatchingElementsError();
        OnShowHierarchyMenu = new ShowHierarchyMenu();
        OnExpandChildrenInScene = new ExpandChildrenInScene();
        OnCollapseChildrenInScene = new CollapseChildrenInScene();
        OnSelectorsMenuActivated = new SelectorsMenuActivated();
        OnSceneToggleChanged = new SceneToggleChanged();
    }
}

/*
 * Runs a pop-up menu for one scene. When the UiEvents hierarchy-menu event fires, activateMenu
 * stores the scene name, enables or dims the two unload buttons, and places the menu with a chosen
 * corner at the given position. The button handlers then pass that stored name to
 * InspectorController or fire the expand and collapse events on UiEvents, and each handler hides
 * the menu. Update also hides it on a left click outside its rectangle or on any scroll. Start
 * must run before the event fires, because it registers the listener and caches the components
 * that activateMenu changes.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public GameObject Menu;
    public SceneData SceneData;
    public Button UnloadSceneButton;
    public Button UnloadOtherSceneButton;

    private TextThemeController unloadSceneTextThemeController;
    private TextThemeController unloadOtherScenesTextThemeController;
    private TMP_Text unloadSceneText;
    private TMP_Text unloadOtherScenesText;

    private RectTransform menuRectTransform;
    /// <summary>
    /// Set by each activateMenu call and read by both unload handlers. It stays null until the menu
    /// has been opened once.
    /// </summary>
    private string sceneName;

    protected void Start()
    {
        UiEvents.Instance.OnShowHierarchyMenu.AddListener(activateMenu);
        unloadSceneTextThemeController = UnloadSceneButton.GetComponentInChildren<TextThemeController>();
        unloadOtherScenesTextThemeController = UnloadOtherSceneButton.GetComponentInChildren<TextThemeController>();
        unloadSceneText = UnloadSceneButton.GetComponentInChildren<TMP_Text>();
        unloadOtherScenesText = UnloadOtherSceneButton.GetComponentInChildren<TMP_Text>();
        menuRectTransform = Menu.GetComponent<RectTransform>();
    }

    protected void Update()
    {
        // A left click that lands outside the menu's rectangle closes it, while clicks inside are
        // left for its buttons; any scroll wheel movement closes it as well. Passing a null camera
        // tests the mouse point directly in screen space.
        if ( ( Input.GetKeyDown( KeyCode.Mouse0 ) &&
               !RectTransformUtility.RectangleContainsScreenPoint(
                       menuRectTransform
                     , Input.mousePosition
                     , null ) ) || Input.mouseScrollDelta != Vector2.zero )
        {
            Menu.SetActive( false );
        }
    }

    public void OnExpandAllChildrenInScene() {
        UiEvents.Instance.OnExpandChildrenInScene.Invoke();
        Menu.SetActive( false );
    }

    public void OnCollapseAllChildrenInScene()
    {
        UiEvents.Instance.OnCollapseChildrenInScene.Invoke();
        Menu.SetActive( false );
    }

    public void UnloadScene()
    {
        // Acts on the scene stored when the menu was last opened.
        InspectorController.Instance.OnUnloadScene( sceneName );
        Menu.SetActive( false );
    }

    public void UnloadOtherScenes()
    {
        InspectorController.Instance.OnLoadScene( sceneName, true );
        Menu.SetActive( false );
    }

    private void activateMenu(
            Vector3 mousePos
          , string sceneName
          , Direction direction )
    {
        this.sceneName = sceneName;
        Menu.SetActive( true );

        // Disable buttons if there is only 1 scene loaded or if this is DontDestroyOnLoad
        if ( SceneData.loadedScenesCount == 1
          || sceneName.Equals( "DontDestroyOnLoad" ) )
        {
            UnloadSceneButton.interactable = false;
            UnloadOtherSceneButton.interactable = false;
            // Both labels keep the theme's text RGB. They get alpha 0.6 here and 1 in the enabled
            // branch, so the disabled labels look faded.
            unloadSceneTextThemeController.CustomFontColor = true;
            unloadSceneText.color = new Color( InspectorController.Instance.ThemeData.TextColor.r
                                             , InspectorController.Instance.ThemeData.TextColor.g
                                             , InspectorController.Instance.ThemeData.TextColor.b
                                             , 0.6f );
            unloadOtherScenesTextThemeController.CustomFontColor = true;
            unloadOtherScenesText.color = new Color( InspectorController.Instance.ThemeData.TextColor.r
                                                   , InspectorController.Instance.ThemeData.TextColor.g
                                                   , InspectorController.Instance.ThemeData.TextColor.b
                                                   , 0.6f );
        }
        else
        {
            UnloadSceneButton.interactable = true;
            UnloadOtherSceneButton.interactable = true;
            unloadSceneTextThemeController.CustomFontColor = false;
            unloadSceneText.color = new Color( InspectorController.Instance.ThemeData.TextColor.r
                                             , InspectorController.Instance.ThemeData.TextColor.g
                                             , InspectorController.Instance.ThemeData.TextColor.b
                                             , 1f );
            unloadOtherScenesTextThemeController.CustomFontColor = false;
            unloadOtherScenesText.color = new Color( InspectorController.Instance.ThemeData.TextColor.r
                                                   , InspectorController.Instance.ThemeData.TextColor.g
                                                   , InspectorController.Instance.ThemeData.TextColor.b
                                                   , 1f );
        }


        RectTransform menuRectTransform = Menu.GetComponent<RectTransform>();

        // The pivot chooses which corner of the menu lands on the mouse. TopLeft sets pivot (0,1),
        // which puts the top-left corner at the cursor, so the menu extends down and to the right.
        // A direction not listed here keeps the previous pivot.
        switch ( direction )
        {
            case Direction.TopLeft:
                menuRectTransform.pivot = new Vector2( 0f,1f );
                break;
            case Direction.TopRight:
                menuRectTransform.pivot = new Vector2( 1f,1f );
                break;
            case Direction.BottomLeft:
                menuRectTransform.pivot = new Vector2( 0f,0f );
                break;
            case Direction.BottomRight:
                menuRectTransform.pivot = new Vector2( 1f,0f );
                break;
        }

        // With pivot (1,0) from BottomRight, the bottom-right corner sits at the cursor and the
        // menu opens up and to the left.
        menuRectTransform.position = new Vector3( mousePos.x, mousePos.y, mousePos.z );
        // As the last child of its parent, the menu draws above its siblings.
        menuRectTransform.SetAsLastSibling();
    }

    private Color disableColor = new Color( 0.55f, 0.55f, 0.55f);
}

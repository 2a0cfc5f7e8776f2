/*
 * Builds and maintains the scene list dropdown, with one SceneToggleController per scene name that
 * arrives through UiEvents, and turns each toggle change into load or unload requests on
 * InspectorController. In single mode a toggle loads its scene and leaves only that toggle on. In
 * additive mode toggles load and unload independently, but the last toggle that is on cannot be
 * switched off. Loaded-scene reports resync the toggles, a lost connection destroys them, and the
 * server version decides whether additive mode is offered, restoring the saved mode from
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SceneDropDownController : MonoBehaviour
{
    public Transform SceneListContent;
    public GameObject SceneTogglePrefab;

    private bool loadSingle;
    public GameObject ScrollViewObject;
    public RectTransform LoadSceneButtonTransform;
    public List<SceneToggleController> ListOfSceneToggles;
    private Color disableColor = new Color (0.55f, 0.55f, 0.55f);
    public SceneData SceneData;

    public Toggle AdditiveToggle;
    public Toggle SingleToggle;
    public TMP_Text label;

    protected void Start()
    {
        UiEvents.Instance.OnAllScenesChanged.AddListener(GetAllScenesResponseReceived);
        UiEvents.Instance.OnGetAllLoadedScene.AddListener(getAllLoadedScenesResponseReceived);
        UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
        UiEvents.Instance.OnSceneToggleChanged.AddListener(onSceneToggleChanged);
        LoadSceneButtonTransform.gameObject.GetComponent<Button>().onClick.AddListener(onClickLoadSceneButton);
        UiEvents.Instance.OnServerVersionReceived.AddListener(CheckServerVersion);
        
    }

    public void Update()
    {
        // Clicks on the load button are excluded because onClickLoadSceneButton toggles the list
        // itself.
        if (ScrollViewObject.activeSelf && isClickOutsideMenu() && !isClickOnLoadSceneButton())
        {
            ScrollViewObject.SetActive(false);
        }
    }

    private bool isClickOutsideMenu() {
        return Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(ScrollViewObject.transform as RectTransform, Input.mousePosition);
    }

    private bool isClickOnLoadSceneButton() {
        return RectTransformUtility.RectangleContainsScreenPoint(LoadSceneButtonTransform, Input.mousePosition);
    }

    public void GetAllScenesResponseReceived(List<string> scenes)
    {
        foreach (string scene in scenes)
        {
            createSceneToggle(scene);
        }
    }

    public void SingleToggleChecked(bool loadSingle)
    {
        this.loadSingle = loadSingle;
        // Stored as bool.ToString(), so "True" or "False"; CheckServerVersion reads it back by
        // comparing with "True".
        PlayerPrefs.SetString("loadSingle", loadSingle.ToString());
    }

    private void createSceneToggle(string scene)
    {
        GameObject toggleContainer = Instantiate(SceneTogglePrefab, SceneListContent);
        SceneToggleController sceneToggleController = toggleContainer.GetComponent<SceneToggleController>();
        sceneToggleController.Init(scene);
        ListOfSceneToggles.Add(sceneToggleController);
    }

    private void onSceneToggleChanged(string sceneName, bool value)
    {
        if(loadSingle)
        {
            InspectorController.Instance.OnLoadScene(sceneName, loadSingle);
            foreach(SceneToggleController scene in ListOfSceneToggles)
            {
                // Turns on only the chosen scene's toggle and turns off the rest without raising
                // further change events.
                scene.SetToggleValue(scene.SceneName.Equals(sceneName));
            }
        }
        else
        {
            if(value)
            {
                InspectorController.Instance.OnLoadScene(sceneName, loadSingle);
            }
            else
            {
                // The count is taken after this toggle has already switched off, so 0 means it was
                // the only one on. In that case it is re-checked silently and no unload is sent,
                // which keeps at least one toggle on.
                if(countCurrentActiveToggle() == 0)
                {
                    ListOfSceneToggles.Find(scn => (scn.SceneName.Equals(sceneName))).Toggle.SetIsOnWithoutNotify(true);
                }
                else
                {
                    InspectorController.Instance.OnUnloadScene(sceneName);
                }
            }
        }
    }

    private int countCurrentActiveToggle()
    {
        int nrActiveToggle = 0;
        foreach(SceneToggleController scene in ListOfSceneToggles)
        {
            if(scene.Toggle.isOn)
            {
                nrActiveToggle++;
            }
        }
        return nrActiveToggle;
    }

    private void onClickLoadSceneButton()
    {
        ScrollViewObject.SetActive(!ScrollViewObject.activeSelf);
    }

    private void deleteCurrentSceneList()
    {
        foreach(SceneToggleController ListOfSceneToggle in ListOfSceneToggles)
        {
            Destroy(ListOfSceneToggle.gameObject);
        }
        ListOfSceneToggles.Clear();
    }

    private void getAllLoadedScenesResponseReceived(List<string> allLoadedScenes)
    {
        // All toggles are cleared first so that only scenes in the report end up on. A reported
        // name with no toggle yet gets a new one.
        SceneData.loadedScenesCount = allLoadedScenes.Count;
        foreach (SceneToggleController scene in ListOfSceneToggles)
        {
            scene.SetToggleValue(false);
        }
        foreach (string scene in allLoadedScenes)
        {
            SceneToggleController sceneToggle = ListOfSceneToggles.Find(scn => (scn.SceneName.Equals(scene)));
            if(sceneToggle != null)
            {
                sceneToggle.SetToggleValue(true);
            } 
            else 
            {
                createSceneToggle(scene);
            }
        }
    }

    public void CheckServerVersion(string version)
    {
        // An empty version string leaves the toggles as they are.
        if (version!= "")
        {
            // Only versions strictly above 1.6.2 enable additive loading. "1.7.0" passes, while
            // "1.6.2" itself, or a string that fails to parse, falls to the else branch and forces
            // single mode.
            if (System.Version.TryParse(version, out var serverVersionNumber) && serverVersionNumber > new System.Version(1, 6, 2))
            {
                AdditiveToggle.interactable = true;
                label.color = new Color(InspectorController.Instance.ThemeData.TextColor.r, InspectorController.Instance.ThemeData.TextColor.g, InspectorController.Instance.ThemeData.TextColor.b, 1f);

                //restore Toggle Values
                loadSingle = (PlayerPrefs.GetString("loadSingle", "False")).Equals("True");
                SingleToggle.isOn = loadSingle;
                AdditiveToggle.isOn = !loadSingle;
            }
            else
            {
                AdditiveToggle.interactable = false;
                SingleToggle.isOn = true;

                var colors = AdditiveToggle.colors;
                colors.disabledColor = disableColor;
                AdditiveToggle.colors = colors;
                // Same text color as the enabled case, but with alpha 0.6 instead of 1, which dims
                // the label.
                label.color = new Color(InspectorController.Instance.ThemeData.TextColor.r, InspectorController.Instance.ThemeData.TextColor.g, InspectorController.Instance.ThemeData.TextColor.b, 0.6f);
            }
        }
    }

    private void onConnectionLost(ConnectionLostReason reason)
    {
         // When the inspector itself is destroyed the list is left alone. Any other reason
         // destroys every toggle, so the next scene report builds a fresh list.
         if (reason != ConnectionLostReason.InspectorDestroyed)
        {
            deleteCurrentSceneList();
        }   
    }

}

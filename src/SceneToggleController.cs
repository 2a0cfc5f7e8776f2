/*
 * Holds one scene's name and toggle. SetToggleValue changes the check state silently, and
 * OnValueChanged forwards the name and new state through UiEvents.OnSceneToggleChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SceneToggleController : MonoBehaviour
{
    public string SceneName;
    public TMP_Text ToggleText;
    public Toggle Toggle;
    public void Init(string sceneName)
    {
        SceneName = sceneName;
        ToggleText.text = sceneName;
    }

    public void SetToggleValue(bool value)
    {
        Toggle.SetIsOnWithoutNotify(value);
    }

    public void OnValueChanged(bool value)
    {
        UiEvents.Instance.OnSceneToggleChanged.Invoke(SceneName, value);
    }
}

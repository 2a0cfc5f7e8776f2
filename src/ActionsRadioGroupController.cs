using UnityEngine;
using UnityEngine.UI;
using Altom.AltUnityDriver;


/// <summary>
/// Maps the radio toggle index to a screen action and broadcasts it; an index with no case falls
/// back to Selecting.
/// </summary>
public class ActionsRadioGroupController : MonoBehaviour
{
    protected void Start()
    {
        // Broadcasts the default so listeners start in Selecting mode.
        UiEvents.Instance.OnScreenActionChanged.Invoke(ScreenAction.Selecting);
    }

    public void SetCurrentAction(int value)
    {
        ScreenAction _action = ScreenAction.Selecting;

        switch (value)
        {
            case 0:
                _action = ScreenAction.Selecting;
                break;
            case 1:
                _action = ScreenAction.Press;
                break;
            case 2:
                _action = ScreenAction.Swipe;
                break;
            case 3:
                _action = ScreenAction.Swiping;
                break;
        }

        UiEvents.Instance.OnScreenActionChanged.Invoke(_action);
    }
}

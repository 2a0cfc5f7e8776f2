/*
 * Runs the selector menu shown under the search bar. Each option button names a By selector, and
 * picking one by click or Enter parses that label and broadcasts it through
 * UiEvents.OnSelectorChosen. Arrow keys move a highlight (indexOfSelectedOption) separately from
 * the committed choice (indexMain). SetCurrentSelectorAccentedColor snaps the highlight back to
 * the committed choice whenever the selector menu is reported as activated. A left click outside
 * the menu hides it, unless the click lands on the search bar while no selector label is shown, or
 * inside the shown selector label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Altom.AltUnityDriver;
using TMPro;


public class MenuNavigationController : MonoBehaviour
{

    public Button[] Options = new Button[7];
    public GameObject SearchInputField;

    public GameObject InputSelector;

    public ThemeData ThemeData;

    private int indexOfSelectedOption;
    private int indexMain;
    private RectTransform menuRectTransform;
    private RectTransform searchbarRectTransform;
    private RectTransform selectorRectTransform;

    protected void Start()
    {
        for (var i = 0;i < Options.Length;i++)
        {
            var localIndex = i;
            // Each listener captures its own copy of the index. Capturing i directly would give
            // every button the final loop value, Options.Length, which is out of range.
            Options[localIndex].onClick.AddListener(() => onButtonClicked(localIndex));

        }

         Options[indexMain].image.color = ThemeData.AccentedColor;
         UiEvents.Instance.OnSelectorsMenuActivated.AddListener(SetCurrentSelectorAccentedColor);

        menuRectTransform = gameObject.GetComponent<RectTransform>();
        searchbarRectTransform = SearchInputField.GetComponent <RectTransform>();
    }

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Options[indexOfSelectedOption].image.color = ThemeData.BackgroundColor;
            // Wraps around: with seven options, moving down from index 6 gives 0.
            indexOfSelectedOption = (++indexOfSelectedOption) % Options.Length;
            Options[indexOfSelectedOption].image.color = ThemeData.AccentedColor;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            Options[indexOfSelectedOption].image.color = ThemeData.BackgroundColor;
            // Adding Options.Length keeps the operand non-negative, so moving up from 0 gives (7 +
            // 0 - 1) % 7 = 6 instead of -1.
            indexOfSelectedOption = (Options.Length + indexOfSelectedOption - 1) % Options.Length;
            Options[indexOfSelectedOption].image.color = ThemeData.AccentedColor;
           
        }
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            Options[indexOfSelectedOption].image.color = ThemeData.AccentedColor;
            indexMain = indexOfSelectedOption;
            onButtonClicked(indexMain);
        }

        if (isClickOutsideMenu())
        {
            if (noSelectorAndOutsideSearchbar() || outsideActiveSelector())
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetCurrentSelectorAccentedColor()
    {
        Options[indexOfSelectedOption].image.color = ThemeData.BackgroundColor;
        Options[indexMain].image.color = ThemeData.AccentedColor;
        indexOfSelectedOption = indexMain;
    }

    private void onButtonClicked(int index)
    {
        // The label is upper-cased before parsing, so a button reading "Name" resolves to By.NAME.
        By chosenOption = (By)Enum.Parse(typeof(By), Options[index].GetComponentInChildren<TMP_Text>().text.ToUpper());
        UiEvents.Instance.OnSelectorChosen.Invoke(chosenOption);
        indexOfSelectedOption = index;
        indexMain = index;
    }

    private bool isClickOutsideMenu()
    {
        return Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(menuRectTransform, Input.mousePosition);
    }

    private bool noSelectorAndOutsideSearchbar()
    {
        return !InputSelector.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(searchbarRectTransform, Input.mousePosition);
    }

    private bool outsideActiveSelector()
    {
        selectorRectTransform = InputSelector.GetComponent <RectTransform>();
        return InputSelector.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(selectorRectTransform, Input.mousePosition);
    }

}

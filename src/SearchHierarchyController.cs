/*
 * Drives the hierarchy search bar. Text typed into the input field is stored in SearchData and
 * handed with OnValueInSearchbarChanged to Debouncer, while the chosen By selector is shown as a
 * highlighted "By.Name"-style label in front of the text. The controller opens and closes the
 * selector menu, reacts to selectors chosen there, shows the current-match counter and lets arrow
 * keys step through matches. OnResetSearch returns everything to the empty state with the menu
 * open. A lost connection resets the search and makes the field read-only until the next connect,
 * and a match error recolors the field and logs the exception.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Altom.AltUnityDriver;
using UnityEngine.EventSystems;

public class SearchHierarchyController : MonoBehaviour, IPointerClickHandler
{
    public TMP_InputField SearchInputField;
    public GameObject SelectorsImg;
    public TMP_Text InputSelector;
    public ThemeData ThemeData;
    public TMP_Text CurrentMatchOutOfAllMatches;
    public Button ResetSearchButton;
    public Button Selector;
    public SearchData SearchData;

    /// <summary>
    /// Appended to the six-digit RGB hex of the accent color as the alpha pair of an RRGGBBAA mark
    /// color.
    /// </summary>
    private const string SELECTOR_OVERLAY_OPACITY = "AA";
    private string hexMarkColor;
    /// <summary>
    /// Whether the field was empty at the previous text change; this lets a Backspace on an already
    /// empty field reset the search.
    /// </summary>
    private bool isContentEmpty;
    private TMP_Text placeholder;

    ImageThemeColorController searchInputImageThemeController;

    protected void Start()
    {
        UiEvents.Instance.OnResetSearch.AddListener(OnResetSearch);

        UiEvents.Instance.OnSetCurrentMatchOutOfAllMatches.AddListener(setCurrentMatchOutOfAllMatches);
        UiEvents.Instance.OnSelectorChosen.AddListener(onSelectorChosen);
        UiEvents.Instance.OnThemeChanged.AddListener(setOverlayColor);
        UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
        UiEvents.Instance.OnConnect.AddListener(onConnect);
        UiEvents.Instance.OnGetMatchingElementsError.AddListener(onGetMatchingElementsError);

        CurrentMatchOutOfAllMatches.text = "";
        SearchInputField.text = "";
        SearchData.SearchValue = "";
        SearchData.Selector =  By.NAME;
        setOverlayColor();
        placeholder = SearchInputField.placeholder.GetComponentInChildren<TMP_Text>();

        searchInputImageThemeController = SearchInputField.GetComponent<ImageThemeColorController>();

    }

    protected void Update()
    {
        // Arrow-key navigation needs a non-empty search with at least one match.
        if (string.IsNullOrEmpty(SearchData.SearchValue) || HierarchyController.NrOfAllMatches == 0)
        {
            return;
        }

        // Skipped while the selector menu is open, where the same keys move through the selector
        // options.
        if (Input.GetKeyDown(KeyCode.DownArrow) && !SelectorsImg.activeSelf)
        {
            UiEvents.Instance.OnDeselectElement.Invoke();
            UiEvents.Instance.OnFindNextMatch.Invoke();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) && !SelectorsImg.activeSelf)
        {
            UiEvents.Instance.OnDeselectElement.Invoke();
            UiEvents.Instance.OnFindPreviousMatch.Invoke();
        }
    }

    public void OnPointerClick(PointerEventData eventData) 
    {
        // The menu toggles only on an empty field with no selector label shown. Once a selector is
        // chosen, clicks leave the menu as it is.
        if (SearchInputField.text == "" && !InputSelector.gameObject.activeSelf)
        {
            SelectorsImg.SetActive(!SelectorsImg.activeSelf);
        }

        if (SelectorsImg.activeSelf)
        {
            UiEvents.Instance.OnSelectorsMenuActivated.Invoke();
        }
    }

    public void DiscardEnter()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            SearchInputField.ActivateInputField();
        }
    }

    public void OnSelectorChosenChanged()
    {
        SelectorsImg.SetActive(!SelectorsImg.activeSelf);
        UiEvents.Instance.OnSelectorsMenuActivated.Invoke();
    
    }

    public void OnDeselectInputField()
    {
        // A deselect caused by clicking inside the selector menu keeps the menu open, so the click
        // can reach an option.
        if(!RectTransformUtility.RectangleContainsScreenPoint(SelectorsImg.GetComponent<RectTransform>(), Input.mousePosition))
        {
            SelectorsImg.SetActive(false);
            Selector.interactable = true;
        }
    

    }

    public void OnSearchTextChange(string content)
    {
        searchInputImageThemeController.CustomImageColor = false;
        searchInputImageThemeController.ThemeChanged();

        // The first change with no selector label shown brings up the label for the current
        // SearchData.Selector, hides the menu and shows the reset button.
        if (!InputSelector.gameObject.activeInHierarchy)
        {
            InputSelector.gameObject.SetActive(true);
                InputSelector.text = "<mark=#"+hexMarkColor+">By."+ toLowerExceptFirst(SearchData.Selector)+ "</mark>";
            SelectorsImg.SetActive(false);
            ResetSearchButton.gameObject.SetActive(true);
        }
        else if (SearchInputField.text == "")
        {
            placeholder.text = "";
        }

        // isContentEmpty still describes the text before this change, so only a Backspace pressed
        // when the field was already empty resets the search.
        if (Input.GetKeyDown(KeyCode.Backspace) && isContentEmpty) {
            OnResetSearch();
        }
        isContentEmpty = content.Length == 0;

        SearchData.SearchValue = content;
        // The event is passed to Debouncer.Debounce as a coroutine rather than invoked here.
        StartCoroutine(Debouncer.Debounce(UiEvents.Instance.OnValueInSearchbarChanged));
    }

    public void OnResetSearch()
    {
        InputSelector.gameObject.SetActive(false);
        SearchInputField.Select();
        placeholder.text = "Search by";

        // Cleared without notify so OnSearchTextChange does not run. Listeners are told through
        // the explicit OnValueInSearchbarChanged call below.
        SearchInputField.SetTextWithoutNotify(string.Empty); //Also reseted when click to reset button
        SearchData.SearchValue = "";
        UiEvents.Instance.OnValueInSearchbarChanged.Invoke();

        SelectorsImg.SetActive(true);
        UiEvents.Instance.OnSelectorsMenuActivated.Invoke();
        CurrentMatchOutOfAllMatches.text = "";
        ResetSearchButton.gameObject.SetActive(false);

        searchInputImageThemeController.CustomImageColor = false;
        searchInputImageThemeController.ThemeChanged();
        

    }

    private void onSelectorChosen(By selectorFromMenu)
    {
        SearchData.Selector = selectorFromMenu;
        InputSelector.gameObject.SetActive(true);
        Selector.interactable = true;
        InputSelector.text = "<mark=#"+hexMarkColor+">By."+ toLowerExceptFirst(selectorFromMenu)+ "</mark>";
        SearchInputField.Select();
        placeholder.text = "";
        UiEvents.Instance.OnSelectorsMenuActivated.Invoke();
        SelectorsImg.SetActive(false);
        ResetSearchButton.gameObject.SetActive(true);
        // Re-runs the search under the new selector only when text is already entered.
        if (SearchData.SearchValue!= "")
        {
            StartCoroutine(Debouncer.Debounce(UiEvents.Instance.OnValueInSearchbarChanged));
        }

        searchInputImageThemeController.CustomImageColor = false;
        searchInputImageThemeController.ThemeChanged();
    }

    private void setCurrentMatchOutOfAllMatches(string nrOfMatchesOutOfAllMatches)
    {
        if(SearchData.SearchValue == "")
        {
            CurrentMatchOutOfAllMatches.text = "";
            return;
        }

        CurrentMatchOutOfAllMatches.text = nrOfMatchesOutOfAllMatches;
    }

    private void setOverlayColor() {

        hexMarkColor = ColorUtility.ToHtmlStringRGB(ThemeData.AccentedColor) + SELECTOR_OVERLAY_OPACITY;
        if(InputSelector.gameObject.activeInHierarchy)
        {
            InputSelector.text = "<mark=#" + hexMarkColor + ">By." + toLowerExceptFirst(SearchData.Selector)+ "</mark>";
        }
    }

    private string toLowerExceptFirst(By selector)
    {
        // Keeps the first character and lower-cases the rest, so NAME becomes Name and the label
        // reads By.Name.
        return selector.ToString().Substring(0, 1) + selector.ToString().Substring(1).ToLower();
    }

    private void onConnectionLost(ConnectionLostReason reason)
    {
        if (reason == ConnectionLostReason.InspectorDestroyed)
        {
            return;
        }
        OnResetSearch();
        // OnResetSearch reopens the selector menu, so the menu is hidden again here before the
        // field is locked.
        SelectorsImg.SetActive(false);
        SearchInputField.readOnly = true;
    }

    private void onConnect()
    {
        SearchInputField.readOnly = false;
    }

    private void onGetMatchingElementsError(System.Exception ex)
    {
        // CustomImageColor is set before the fixed color is applied. The other paths clear it and
        // call ThemeChanged again.
        searchInputImageThemeController.CustomImageColor = true;
        SearchInputField.GetComponent<Image>().color = new Color32(128, 89, 89, 255);
        Debug.LogError(ex);
    }
}

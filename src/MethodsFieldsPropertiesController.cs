/*
 * Switches between the methods, fields and properties panels of the component view, each with its
 * own tab button. A tab handler highlights its button, dims the other two, shows its panel, hides
 * the others and records it in LastPanelOpen. OpenLastPanel re-applies that choice. Clear hides
 * the whole view and empties all three trees.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MethodsFieldsPropertiesController : MonoBehaviour
{
    public GameObject MethodsButton;
    public GameObject FieldsButton;
    public GameObject PropertiesButton;
    public GameObject MethodsPanel;
    public GameObject FieldsPanel;
    public GameObject PropertiesPanel;
    public ThemeData ThemeData;
    public GameObject LastPanelOpen;
    public TMP_InputField ComponentName;
    public TMP_InputField AssemblyName;

    public void Awake()
    {
        // All three panels are activated so their components run Awake and subscribe to UiEvents.
        FieldsPanel.SetActive(true);
        PropertiesPanel.SetActive(true);
        MethodsPanel.SetActive(true);    
        // The methods panel is the default until another tab is pressed.
        LastPanelOpen = MethodsPanel;
    }

    public void MethodsButtonPressed()
    {
        hightLightButton(MethodsButton, FieldsButton, PropertiesButton);
        showPanel(MethodsPanel, FieldsPanel, PropertiesPanel);
    }

    public void FieldsButtonsPressed()
    {
        hightLightButton(FieldsButton, PropertiesButton, MethodsButton);
        showPanel(FieldsPanel, MethodsPanel, PropertiesPanel);
    }

    public void PropertiesButtonPressed()
    {
        hightLightButton(PropertiesButton, MethodsButton, FieldsButton);
        showPanel(PropertiesPanel, MethodsPanel, FieldsPanel);
    }

    public void OpenLastPanel()
    {
        // Anything other than the methods or fields panel, including null, falls through to
        // properties.
        if (LastPanelOpen == MethodsPanel)
        {
            MethodsButtonPressed();
        }
        else if (LastPanelOpen == FieldsPanel)
        {
            FieldsButtonsPressed();
        }
        else
        {
            PropertiesButtonPressed();
        }
    }


    void hightLightButton(GameObject SelectedButton, GameObject DeselectedButton1, GameObject DeselectedButton2)
    {
        // The selected tab uses the button colour and cannot be clicked. The others use the accent
        // colour and stay clickable. Both the theme option and the current colour are set.
        SelectedButton.GetComponent<ImageThemeColorController>().ImageColorOption = ImageColorOptions.button;
        SelectedButton.GetComponent<Button>().interactable = false;
        SelectedButton.GetComponent<Image>().color = ThemeData.ButtonColor;

        DeselectedButton1.GetComponent<ImageThemeColorController>().ImageColorOption = ImageColorOptions.accent;
        DeselectedButton1.GetComponent<Button>().interactable = true;
        DeselectedButton1.GetComponent<Image>().color = ThemeData.AccentedColor;

        DeselectedButton2.GetComponent<ImageThemeColorController>().ImageColorOption = ImageColorOptions.accent;
        DeselectedButton2.GetComponent<Button>().interactable = true;
        DeselectedButton2.GetComponent<Image>().color = ThemeData.AccentedColor;
    }

    void showPanel(GameObject FocusedPanel, GameObject UnfocusedPanel1, GameObject UnfocusedPanel2)
    {
        // The focused panel is recorded so OpenLastPanel can restore it.
        LastPanelOpen = FocusedPanel;
        FocusedPanel.SetActive(true);
        UnfocusedPanel1.SetActive(false);
        UnfocusedPanel2.SetActive(false);
    }

    public void Clear()
    {
        // The view is hidden first, then each tree is emptied. The properties panel also uses
        // FieldsViewController.
        gameObject.SetActive(false);
        MethodsPanel.GetComponent<MethodsViewController>().Clear();
        FieldsPanel.GetComponent<FieldsViewController>().Clear();
        PropertiesPanel.GetComponent<FieldsViewController>().Clear();
    }

    public void SetComponentAndAssembly(string component, string assembly)
    {
        ComponentName.text = component;
        AssemblyName.text = assembly;
    }
}

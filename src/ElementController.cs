/*
 * Draws one row of the hierarchy tree from its HierarchyElement. Setup writes the name, dims
 * disabled objects, and applies the highlight colour, row indentation and width, arrow rotation
 * and scene icon. A click sends the element id to InspectorController, and a right-click on a
 * scene row raises a UiEvents event. HierarchyElement, HierarchyData, SettingsData and ThemeData
 * must be assigned before Setup runs. A screen-size change re-runs only the indentation and width
 * step.
 */
using Altom.AltUnityDriver;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


public class ElementController : MonoBehaviour, IPointerClickHandler
{
    public HierarchyData HierarchyData;
    public LayoutElement LayoutElement;
    public RectTransform RectTransformPanel;
    public HierarchyElement HierarchyElement;
    public Image PanelImage;
    public Image DropDownImage;
    public Image SceneIconImage;
    public TMP_Text Text;

    public bool IsSelected;
    public bool IsScene;
    public bool IsExpandable = true;
    public bool IsExpanded = true;
    public int ElementId
    {
        get
        {
            return HierarchyElement.Id;
        }
    }

    public ThemeData ThemeData;
    public SettingsData SettingsData;

    public Button ObjectSelectionButton;
    protected void Start()
    {
        UiEvents.Instance.OnScreensizeChanged.AddListener(setElementIndentationAndWidth);
    }

    public void Setup()
    {
        Text.text = HierarchyElement.Name;
        // The colour's rgb is kept and only alpha changes: 1 for enabled objects, 0.6 for disabled
        // ones. Later colour changes reuse this alpha.
        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, HierarchyElement.Enabled ? 1 : 0.6f);
        SetSelected(HierarchyElement.Selected);
        setElementIndentationAndWidth();
        setDropDownImageAngle();
        setSceneTypeObject();
    }

    void setSceneTypeObject()
    {
        if (SceneIconImage != null)
        {
            SceneIconImage.gameObject.SetActive(HierarchyElement.IsScene);
        }
        ObjectSelectionButton.enabled = !HierarchyElement.IsScene;
    }

    private void setElementFontColor(Color fontColor)
    {
        // Only rgb is compared, so the enabled or disabled alpha does not affect whether the
        // colour counts as the highlight colour. The result is passed to the text and icon theme
        // controllers as their custom-colour flag.
        var fontColorIsHighlighted = fontColor.r == SettingsData.HighlightColor.r && fontColor.g == SettingsData.HighlightColor.g && fontColor.b == SettingsData.HighlightColor.b;
        Text.color = new Color(fontColor.r, fontColor.g, fontColor.b, Text.color.a);
        Text.GetComponent<TextThemeController>().CustomFontColor = fontColorIsHighlighted;

        if (IsExpandable)
        {
            var imageController = DropDownImage.GetComponent<ImageThemeColorController>();
            imageController.CustomImageColor = fontColorIsHighlighted;
            // The controller's ThemeChanged runs only for a non-highlight colour. The image colour
            // is then set to the font colour in either case, using the text's alpha.
            if (!fontColorIsHighlighted)
            {
                imageController.ThemeChanged();
            }

            DropDownImage.color = new Color(fontColor.r, fontColor.g, fontColor.b, Text.color.a);
        }
        // Scene rows need SceneIconImage to be assigned here, unlike setSceneTypeObject, which
        // checks it for null.
        if (HierarchyElement.IsScene)
        {
            var imageController = SceneIconImage.GetComponent<ImageThemeColorController>();
            imageController.CustomImageColor = fontColorIsHighlighted;
            if (!fontColorIsHighlighted)
            {
                imageController.ThemeChanged();
            }
            SceneIconImage.color = new Color(fontColor.r, fontColor.g, fontColor.b, Text.color.a);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a right-click on a scene row does anything. Left clicks go through OnElementClicked
        // instead.
        if (eventData.button == PointerEventData.InputButton.Right && HierarchyElement.IsScene)
        {
            UiEvents.Instance.OnRightClickSceneInHierarchy.Invoke(HierarchyElement.Id, HierarchyElement.Name);
        }
    }

    public void OnElementClicked()
    {
        InspectorController.Instance.OnSelectInHierarchy(HierarchyElement.Id);
    }

    public void OnDropDownButtonClick()
    {
        InspectorController.Instance.OnElementExpandToggled(HierarchyElement.Id);
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
        // The three-argument Color gives alpha 1. Matched elements use the highlight colour and
        // all others use the theme text colour. Selection is shown only by PanelImage.
        Color color = new Color(SettingsData.HighlightColor.r, SettingsData.HighlightColor.g, SettingsData.HighlightColor.b);
        setElementFontColor(HierarchyElement.Matched ? color : ThemeData.TextColor);
        PanelImage.enabled = isSelected;
    }

    void setElementIndentationAndWidth()
    {
        // Each generation indents the row by 11 px after a 2 px base. For example, generation 3
        // gives 3*11+2 = 35.
        int indentation = HierarchyElement.Generation * 11 + 2;
        RectTransformPanel.offsetMin = Vector2.right * indentation;
        // The row fills the scroll area minus 20, or grows to fit its text. For example, with
        // ScrollWidth 300, text 250 and indentation 35, the result is max(280, 300) = 300.
        LayoutElement.preferredWidth = Mathf.Max(HierarchyData.ScrollWidth - 20, Text.preferredWidth + indentation + 15);
    }

    void setDropDownImageAngle()
    {
        if (!IsExpandable)
            return;
        if (HierarchyElement.Expanded)
        {
            // Expanded rows turn the arrow -90 degrees about z, and collapsed rows reset it to
            // zero.
            DropDownImage.rectTransform.eulerAngles = Vector3.forward * -90;
        }
        else
        {
            DropDownImage.rectTransform.eulerAngles = Vector3.zero;
        }
    }
}

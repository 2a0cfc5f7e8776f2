/*
 * The slider holds tenths of the time scale: a value of 10 is 1x and 25 is 2.5x. Each change is
 * sent to the app and shown in the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class TimeScaleSliderController : MonoBehaviour
{
    public Slider Slider;
    public TextMeshProUGUI Text;

    protected void Start()
    {
        Slider.value = 10.0f;
        Text.text = "Time scale: " + (Slider.value / 10.0f).ToString() + "x";
    }

    public void TimeScaleChanged()
    {
        InspectorController.Instance.OnSetTimeScale(Slider.value / 10.0f);
        Text.text = "Time scale: " + (Slider.value / 10.0f).ToString() + "x";
    }
}

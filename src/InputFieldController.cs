using TMPro;
using UnityEngine;

public class InputFieldController : MonoBehaviour
{
    public TMP_InputField InputField;

    public void SetTextFromFloat(float value)
    {
        // The "#.##" format drops zeros: 0 shows as empty and 0.5 shows as ".5".
        InputField.text = value.ToString("#.##");

    }
}

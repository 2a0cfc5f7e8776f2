using TMPro;
using UnityEngine;

public class InputFieldController : MonoBehaviour
{
    public TMP_InputField InputField;

    public void SetTextFromFloat(float value)
    {
        // The "0.##" format keeps the leading zero: 0 shows as "0" and 0.5 shows as "0.5".
        InputField.text = value.ToString("0.##");

    }
}

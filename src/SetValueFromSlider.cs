/*
 * Keeps a text field, a slider and the last accepted value in step. Slider moves write formatted
 * text; typed text is parsed, clamped and written back before the slider moves.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SetValueFromSlider : MonoBehaviour
{
    public TMP_InputField InputField;
    public Slider Slider;
    public float MinValue, MaxValue;
    public float CorrectValue;
    public bool IsFloat;

    public void SetText(float value)
    {
        if (IsFloat)
        {
            // Float mode rounds to two decimals with halves away from zero, so 0.125 shows as
            // 0.13. Integer mode truncates, so 2.9 shows as 2.
            InputField.text = System.Math.Round((decimal)(value), 2, MidpointRounding.AwayFromZero) + "";
        }
        else
        {
            InputField.text = ((int)value) + "";
        }
        // CorrectValue keeps the unrounded value, which is the fallback when input cannot be
        // parsed.
        CorrectValue = value;
    }

    public void ValueChanged(string value)
    {
        // Text that is not an integer falls back to the last accepted value; the result is
        // clamped to 0..255.
        int val = int.TryParse(value, out var parsed) ? parsed : (int)CorrectValue;
        val = Mathf.Clamp(val, 0, 255);
        SetText(val);
    }

    public void ChangeSliderPosition(string value)
    {
        float parsedValue;
        try
        {
            // float.Parse uses the current culture. Text it rejects falls back to CorrectValue,
            // and the result is then clamped to MinValue..MaxValue.
            parsedValue = float.Parse(value);
        }
        catch (Exception)
        {
            parsedValue = CorrectValue;
        }

        if (parsedValue < MinValue)
        {
            parsedValue = MinValue;
        }
        if (parsedValue > MaxValue)
        {
            parsedValue = MaxValue;
        }
        SetText(parsedValue);

        Slider.value = parsedValue;
    }
}

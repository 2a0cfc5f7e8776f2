// Stand-in for one of the colour-picker asset's slider parts: moving the Slider sets its channel of
// the picker's colour, and every colour change moves the Slider back.
using UnityEngine;
using UnityEngine.UI;

namespace AdvancedColorPicker
{
	public class ColorSlider : ColorTypeComponent
	{
		public Slider Slider;

		protected override void Awake()
		{
			base.Awake();
			Slider.onValueChanged.AddListener(onSliderChanged);
		}

		private float channel(Color color)
		{
			return Type == ColorValueType.RGB_R ? color.r : Type == ColorValueType.RGB_G ? color.g : color.b;
		}

		private void onSliderChanged(float value)
		{
			if (Picker == null || value == channel(Picker.CurrentColor) * Slider.maxValue)
				return;

			var color = Picker.CurrentColor;
			var share = value / Slider.maxValue;
			if (Type == ColorValueType.RGB_R)
				color.r = share;
			else if (Type == ColorValueType.RGB_G)
				color.g = share;
			else
				color.b = share;
			Picker.CurrentColor = color;
		}

		protected override void DisplayNewColor()
		{
			if (Picker != null && Slider != null)
				Slider.value = channel(Picker.CurrentColor) * Slider.maxValue;
		}
	}
}

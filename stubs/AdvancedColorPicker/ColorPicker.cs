// Stand-in for the colour-picker asset's picker: it holds the current colour and raises
// OnColorChanged whenever the colour changes.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AdvancedColorPicker
{
	[Serializable]
	public class ColorChangedEvent : UnityEvent<Color> { }

	public class ColorPicker : MonoBehaviour
	{
		[SerializeField]
		private Color currentColor = Color.white;

		public ColorChangedEvent OnColorChanged = new ColorChangedEvent();

		public Color CurrentColor
		{
			get { return currentColor; }
			set
			{
				if (currentColor.Equals(value))
					return;

				currentColor = value;
				OnColorChanged.Invoke(value);
			}
		}
	}
}

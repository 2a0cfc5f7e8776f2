/*
 * Adds a serialized ColorValueType to ColorComponent, defaulting to RGB_R. Setting a different
 * type redraws at once, and setting the same one does nothing.
 */
using UnityEngine;

namespace AdvancedColorPicker
{
	[ExecuteInEditMode]
	public abstract class ColorTypeComponent : ColorComponent
	{
		[SerializeField]
		private ColorValueType type = ColorValueType.RGB_R;
		public ColorValueType Type
		{
			get { return type; }
			set
			{
				if (type == value)
					return;

				type = value;
				
				DisplayNewColor();
			}
		}
	}
}

/*
 * Base for UI behaviours that redraw from a ColorPicker. Subclasses supply DisplayNewColor, and
 * this class subscribes it to the picker's OnColorChanged event while enabled and calls it on
 * enable and on every picker change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace AdvancedColorPicker
{
	[ExecuteInEditMode]
	public abstract class ColorComponent : UIBehaviour
	{
		[SerializeField, HideInInspector]
		private ColorPicker picker;
		public ColorPicker Picker
		{
			get { return picker; }
			set
			{
				// Reassigning the same picker returns early, so the listener is never added twice.
				// Otherwise the old picker's listener is moved to the new one.
				if (picker == value)
					return;

				if (picker != null)
					picker.OnColorChanged.RemoveListener(OnColorChanged);

				picker = value;

				if (picker != null)
					picker.OnColorChanged.AddListener(OnColorChanged);

				DisplayNewColor();
			}
		}
		
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			DisplayNewColor();

			if (picker != null)
				picker.OnColorChanged.AddListener(OnColorChanged);
		}
		protected override void OnDisable()
		{
			base.OnDisable();

			if (picker != null)
				picker.OnColorChanged.RemoveListener(OnColorChanged);
		}

		protected abstract void DisplayNewColor();

		public void OnColorChanged(Color color)
		{
			DisplayNewColor();
		}
	}
}

/*
 * Repeats ColorComponent's picker wiring on a MaskableGraphic, so subclasses can draw the picker's
 * color as a UI graphic. Enabling redraws and subscribes, disabling unsubscribes, and assigning a
 * new Picker moves the listener before redrawing. Here the picker field shows in the Inspector and
 * the event handler is private.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AdvancedColorPicker
{
	[ExecuteInEditMode]
	public abstract class GraphicalColorComponent : MaskableGraphic
	{
		[SerializeField]
		private ColorPicker picker;
		public ColorPicker Picker
		{
			get { return picker; }
			set
			{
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

		private void OnColorChanged(Color color)
		{
			DisplayNewColor();
		}
		
		protected abstract void DisplayNewColor();
	}
}

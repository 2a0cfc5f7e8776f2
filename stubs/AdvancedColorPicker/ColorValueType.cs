// Stand-in for the colour-picker asset's channel names: the channels a picker part shows.
namespace AdvancedColorPicker
{
	public enum ColorValueType { RGB_R, RGB_G, RGB_B }
}

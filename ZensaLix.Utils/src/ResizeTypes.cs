/*
 * Chooses which image dimensions a resize adjusts: width, height, both or none.
 */
namespace ZensaLix.Utils
{
	public enum ResizeTypes
	{
		Width,
		Height,
		WidthAndHeight,
		None
	}
}

/*
 * Names the image formats the app handles, with None for no format.
 */
namespace ZensaLix.Utils
{
	public enum ImageTypes
	{
		Jpeg,
		Gif,
		Png,
		Bmp,
		None
	}
}

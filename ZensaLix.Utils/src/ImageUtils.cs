/*
 * Images for labels and screens: Code 128 barcodes and QR codes drawn by ZXing.Net, the barcode as a
 * WPF image source, and a grayscale copy of a picture for the label printer.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;

namespace ZensaLix.Utils
{
	public static class ImageUtils
	{
		/// <summary>
		/// Code 128条码，showNumber为true时在条下显示文字；内容为空时为null
		/// </summary>
		public static Image CreateBarcodeImage(string content, int width, int height, bool showNumber)
		{
			if (string.IsNullOrEmpty(content))
				return null;
			// Margin 0 drops the blank border around the bars. PureBarcode is the inverse of
			// showNumber, so the encoded text is drawn only when showNumber is true.
			var writer = new BarcodeWriter
			{
				Format = BarcodeFormat.CODE_128,
				Options = new EncodingOptions { Width = width, Height = height, Margin = 0, PureBarcode = !showNumber }
			};
			// The result is sized by the options' Width and Height; content that Code 128 cannot
			// encode makes Write throw.
			return writer.Write(content);
		}

		public static ImageSource CreateBarcodeImageSource(string content)
		{
			// The image is disposed when this block ends. By then the PNG has been copied into the
			// stream and decoded, so the returned source does not depend on it.
			using (var image = CreateBarcodeImage(content, 300, 80, true))
			{
				if (image == null)
					return null;
				var stream = new MemoryStream();
				image.Save(stream, ImageFormat.Png);
				stream.Position = 0;
				var source = new BitmapImage();
				source.BeginInit();
				// OnLoad makes EndInit decode the whole stream at once instead of reading it
				// later.
				source.CacheOption = BitmapCacheOption.OnLoad;
				source.StreamSource = stream;
				source.EndInit();
				return source;
			}
		}

		/// <summary>
		/// 二维码；内容为空时为null
		/// </summary>
		public static Image CreateQRCode(string content)
		{
			if (string.IsNullOrEmpty(content))
				return null;
			var writer = new BarcodeWriter
			{
				Format = BarcodeFormat.QR_CODE,
				Options = new EncodingOptions { Width = 200, Height = 200, Margin = 0 }
			};
			// The UTF-8 hint lets text outside ASCII, such as Chinese, be encoded as UTF-8 in the
			// QR code.
			writer.Options.Hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
			return writer.Write(content);
		}

		/// <summary>
		/// 灰度图：按亮度(0.3R+0.59G+0.11B)转换的新图
		/// </summary>
		public static Bitmap MakeGrayscale3(Bitmap original)
		{
			var result = new Bitmap(original.Width, original.Height);
			using (var g = Graphics.FromImage(result))
			using (var attributes = new ImageAttributes())
			{
				// Each row is an input channel and each column an output channel. Output R, G and
				// B all become 0.3R + 0.59G + 0.11B, and alpha passes through unchanged. Pure red
				// 255,0,0 becomes about 76,76,76.
				attributes.SetColorMatrix(new ColorMatrix(new[]
				{
					new[] { .3f, .3f, .3f, 0, 0 },
					new[] { .59f, .59f, .59f, 0, 0 },
					new[] { .11f, .11f, .11f, 0, 0 },
					new float[] { 0, 0, 0, 1, 0 },
					new float[] { 0, 0, 0, 0, 1 }
				}));
				// The picture is drawn at its own pixel size, so the copy has the same dimensions.
				// The original is left untouched.
				g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
			}
			// The caller owns the new Bitmap and must dispose it.
			return result;
		}
	}
}

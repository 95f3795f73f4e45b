using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace App.Connections
{
	/// <summary>
	/// Resizes and encodes images (AppServices.ImageEncoder). An image without content (the program ships no
	/// image files) gives a blank image of the size asked.
	/// </summary>
	public class ImageEncoderService
	{
		public ImageResource Resize(ImageResource image, int width, int height)
		{
			if (image == null)
			{
				return null;
			}

			ImageDocument document = image as ImageDocument;
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				if (document != null && document.Data != null)
				{
					using (MemoryStream stream = new MemoryStream(document.Data))
					using (Image source = Image.FromStream(stream))
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						graphics.DrawImage(source, 0, 0, width, height);
					}
				}

				using (MemoryStream output = new MemoryStream())
				{
					bitmap.Save(output, ImageFormat.Png);
					return new ImageDocument(image.Key, output.ToArray(), width, height);
				}
			}
		}

		/// <summary>
		/// The image in a format, as base64 text.
		/// </summary>
		public string ConvertToBase64(ImageResource image, ImageFormat format)
		{
			ImageDocument document = image as ImageDocument;
			if (document == null || document.Data == null)
			{
				return string.Empty;
			}

			using (MemoryStream stream = new MemoryStream(document.Data))
			using (Image source = Image.FromStream(stream))
			using (MemoryStream output = new MemoryStream())
			{
				source.Save(output, format);
				return Convert.ToBase64String(output.ToArray());
			}
		}
	}
}

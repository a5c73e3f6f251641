using System;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Graphics;
using StbImageWriteSharp;

/// <summary>
/// Turns a picture into base64 JPEG text for upload. The picture is scaled (nearest pixel) to the
/// requested size and encoded by the managed StbImageWriteSharp encoder.
/// </summary>
internal static class JPGC
{
	private const int Quality = 90;

	/// <summary>
	/// Bitmap pixels are ARGB ints, row by row.
	/// </summary>
	public static string Base64EncodedStringFromBitmap(WriteableBitmap bitmap, int width, int height)
	{
		if (bitmap == null)
		{
			throw new ArgumentNullException("bitmap");
		}
		int[] pixels = bitmap.Pixels;
		return Encode(bitmap.PixelWidth, bitmap.PixelHeight, width, height, delegate(int index)
		{
			int argb = pixels[index];
			return new byte[] { (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb };
		});
	}

	/// <summary>
	/// Texture data are packed colours with red in the lowest byte (R, G, B, A from low to high).
	/// The JPEG itself is the same whatever way the picture is marked.
	/// </summary>
	public static string Base64EncodedStringFromBitmap(Texture2D texture, UserPicture format, int width, int height)
	{
		if (texture == null)
		{
			throw new ArgumentNullException("texture");
		}
		uint[] data = new uint[texture.Width * texture.Height];
		texture.GetData(data);
		return Encode(texture.Width, texture.Height, width, height, delegate(int index)
		{
			uint packed = data[index];
			return new byte[] { (byte)packed, (byte)(packed >> 8), (byte)(packed >> 16) };
		});
	}

	private static string Encode(int sourceWidth, int sourceHeight, int width, int height, Func<int, byte[]> rgbAt)
	{
		if (sourceWidth <= 0 || sourceHeight <= 0)
		{
			throw new ArgumentOutOfRangeException("bitmap");
		}
		// A size that is not positive keeps the picture's own size.
		if (width <= 0)
		{
			width = sourceWidth;
		}
		if (height <= 0)
		{
			height = sourceHeight;
		}

		byte[] rgb = new byte[width * height * 3];
		for (int y = 0; y < height; y++)
		{
			int sourceY = (int)((long)y * sourceHeight / height);
			for (int x = 0; x < width; x++)
			{
				int sourceX = (int)((long)x * sourceWidth / width);
				byte[] pixel = rgbAt(sourceY * sourceWidth + sourceX);
				int offset = (y * width + x) * 3;
				rgb[offset] = pixel[0];
				rgb[offset + 1] = pixel[1];
				rgb[offset + 2] = pixel[2];
			}
		}

		using (MemoryStream jpeg = new MemoryStream())
		{
			new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, jpeg, Quality);
			return Convert.ToBase64String(jpeg.ToArray());
		}
	}
}

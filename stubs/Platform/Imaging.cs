// Stand-ins for the phone platform's WriteableBitmap and the game framework's Texture2D: plain
// 32-bit pixel buffers (ARGB for the bitmap, RGBA colours for the texture).
using System;
namespace System.Windows.Media.Imaging
{
	public class WriteableBitmap
	{
		public WriteableBitmap(int pixelWidth, int pixelHeight)
		{
			PixelWidth = pixelWidth;
			PixelHeight = pixelHeight;
			Pixels = new int[pixelWidth * pixelHeight];
		}

		public int PixelWidth { get; }
		public int PixelHeight { get; }
		public int[] Pixels { get; }
	}
}

namespace Microsoft.Xna.Framework.Graphics
{
	public class Texture2D
	{
		private readonly uint[] data;

		public Texture2D(int width, int height)
		{
			Width = width;
			Height = height;
			data = new uint[width * height];
		}

		public int Width { get; }
		public int Height { get; }

		public void GetData(uint[] target)
		{
			Array.Copy(data, target, Math.Min(data.Length, target.Length));
		}

		public void SetData(uint[] source)
		{
			Array.Copy(source, data, Math.Min(data.Length, source.Length));
		}
	}
}

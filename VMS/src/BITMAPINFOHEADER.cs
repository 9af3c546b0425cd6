/*
 * Mirrors the Windows BITMAPINFOHEADER field by field, in sequential layout with 2-byte packing,
 * so a DIB header in unmanaged memory maps onto it.
 */
using System.Runtime.InteropServices;

namespace VMS
{
	// BITMAPINFOHEADER
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class BITMAPINFOHEADER
	{
		public int biSize;
		public int biWidth;
		public int biHeight;
		public short biPlanes;
		public short biBitCount;
		public int biCompression;
		public int biSizeImage;
		public int biXPelsPerMeter;
		public int biYPelsPerMeter;
		public int biClrUsed;
		public int biClrImportant;
	}
}

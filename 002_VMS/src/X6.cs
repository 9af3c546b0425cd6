using System.Runtime.InteropServices;

namespace VMS
{
	// BITMAPINFOHEADER
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class X6
	{
		public int A26;
		public int B26;
		public int C26;
		public short D26;
		public short E26;
		public int F26;
		public int G26;
		public int H26;
		public int I26;
		public int J26;
		public int K26;
	}
}

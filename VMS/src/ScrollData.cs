using System;

namespace VMS
{
	/// <summary>A snapshot: a page and a position in it.</summary>
	[Serializable]
	public class ScrollData
	{
		// page index
		public int A15;
		// position in the page
		public int B15;
	}
}

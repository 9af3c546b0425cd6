using System;

namespace VMS
{
	/// <summary>A named part of the score's audio file.</summary>
	[Serializable]
	public class Section
	{
		// start, s
		public double A37;
		// end, s
		public double B37;
		// name
		public string C37;
	}
}

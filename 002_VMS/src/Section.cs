using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	[Serializable]
	public class Section
	{
		public double A37;
		public double B37;
		public string C37;
	}
}

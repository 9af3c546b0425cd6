using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	[Serializable]
	public class ScrollData
	{
		public int A15;
		public int B15;
	}
}

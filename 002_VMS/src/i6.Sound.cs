using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class i6
	{
		public static void A38(string wavFile) { }
	}
}

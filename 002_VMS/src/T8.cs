using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS.A8
{
	public class T8
	{
		public void A19(IntPtr hwnd) { }
		public void B19() { }
		public bool C19() { return false; }
		public void D19(bool flatbed) { }
		public void H19() { }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class K6 : UserControl
	{
		public void C11(ArrayList pages) { }
		public void D11() { }
		public void E11() { }
		public void K11(int i) { }
		public void R11(bool b) { }
		public void S11(bool b) { }
		public bool T11() { return false; }
		public int a11() { return 0; }
		public int b11() { return 0; }
		public void c11(int i) { }
		public void W11() { }
		public void X11() { }
		public void Y11() { }
		public void d11() { }
	}
}

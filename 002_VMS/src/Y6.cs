using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class Y6 : Form
	{
		public Y6(ArrayList files) { }
		public bool U27() { return false; }
		public void L27(string pdf) { }
		public void N27(string folder) { }
		public void P27(string name) { }
		public void S27(I6 progress) { }
		public bool T27() { return false; }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class Q6 : Form
	{
		public void F19(string file) { }
		public void H19(string start) { }
		public void J19(string end) { }
		public string C19() { return ""; }
	}
}

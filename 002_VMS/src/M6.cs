using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class M6 : Form
	{
		public void C13(int max) { }
		public void B13(string text) { }
		public void D13(int value) { }
	}
}

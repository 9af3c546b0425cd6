using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class j6
	{
		public void I39(string file) { }
		public ArrayList F39() { return new ArrayList(); }
		public string E39() { return null; }
		public bool LastScore() { return true; }
		public int A39() { return 0; }
		public void B39(int n) { }
	}
}

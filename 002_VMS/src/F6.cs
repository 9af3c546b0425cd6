using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class F6 : Form
	{
		public int A6 { get; set; }
		public int B6 { get; set; }
		public bool C6 { get; set; }
		public bool D6 { get; set; }
		public int E6 { get; set; }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class J6 : Form
	{
		public TextBox G10 = new TextBox();
		public TextBox H10 = new TextBox();
		public TextBox I10 = new TextBox();
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class A6 : Form
	{
		public TextBox fi = new TextBox();
	}
}

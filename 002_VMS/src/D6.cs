using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class D6 : Form
	{
		public TextBox G4 = new TextBox();
		public TextBox H4 = new TextBox();
		public TextBox I4 = new TextBox();
	}
}

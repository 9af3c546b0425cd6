using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class B6 : Form
	{
		public void E2(j6 suite) { }
	}
}

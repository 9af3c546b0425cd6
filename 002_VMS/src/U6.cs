using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class U6 : Form
	{
		public U6(double newVersion) { }
	}
}

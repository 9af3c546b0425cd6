using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class P6 : Form
	{
		public int C18() { return 0; }
	}
}
